/*
 * Id and width; SettingsFolha.Separator repeats a one-character value up to Length.
 */
namespace Logic.EldeRen.Data
{
    public class Separator
    {
        public int Id { get; set; }
        public int Length { get; set; }
        public string Value { get; set; }
    }
}
