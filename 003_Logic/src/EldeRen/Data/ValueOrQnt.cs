/*
 * Layout for SettingsFolha.ValueOrQnt: width, fill, padding side, decimal mark and decimal places.
 * TransfMin makes CalculateHour turn hour values into total minutes.
 */
using Logic.Utils;
using System.Data.Entity;
using System.Web;

namespace Logic.EldeRen.Data
{
    public class ValueOrQnt
    {
        public int Id { get; set; }
        public int Length { get; set; }
        public int DecimalPlaces { get; set; }
        public string Separator { get; set; }
        public string SeparatorDecimal { get; set; }
        public char Format { get; set; }
        public bool ContainsSeparator { get; set; }
        public bool IsRight { get; set; }
        public string FillWith { get; set; }
        public bool TransfMin { get; set; }

    }
}
