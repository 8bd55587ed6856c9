/*
 * Id and zero-padding width for SettingsFolha.Index; Id 0 means no prefix.
 */
namespace Logic.EldeRen.Data
{
    public class Index
    {
        public int Id { get; set; }
        public int Length { get; set; }
    }
}
