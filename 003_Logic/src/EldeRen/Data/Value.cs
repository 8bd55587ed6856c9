/*
 * Layout for SettingsFolha.Value: padding width, fill and side, and whether to keep a decimal
 * mark, written as SeparatorDecimal.
 */
namespace Logic.EldeRen.Data
{
    public class Value
    {
        public int Id { get; set; }
        public int Length { get; set; }
        public string Separator { get; set; }
        public string SeparatorDecimal { get; set; }
        public bool ContainsSeparator { get; set; }
        public bool IsRight { get; set; }
        public string FillWith { get; set; }

    }
}
