/*
 * Plain data holder that pairs event and tab event codes, a description and a table code with a
 * value and its EnumTypeValue.
 */
using Logic.Utils;
using System;
using System.Web;

namespace Logic.EldeRen.Data
{
    public class Column
    {
        public int Id { get; set; }
        public string EventCode { get; set; }
        public string TabEventCode { get; set; }
        public string Description { get; set; }
        public int TableCode { get; set; }

        public string Value { get; set; }
        public Enum.EnumTypeValue TypeValue { get; set; }
    }
}
