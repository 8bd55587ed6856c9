/*
 * Same layout as Separator, used by SettingsFolha.Separator4.
 */
namespace Logic.EldeRen.Data
{
    public class Separator4
    {
        public int Id { get; set; }
        public int Length { get; set; }
        public string Value { get; set; }
    }
}
