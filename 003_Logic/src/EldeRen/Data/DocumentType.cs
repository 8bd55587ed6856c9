/*
 * Plain settings holder with an Id, a Length and the selected ERP enum value.
 */
using System;

namespace Logic.EldeRen.Data
{
    public class DocumentType
    {
        public int Id { get; set; }
        public int Length { get; set; }
        public Enum.EnumErpSelected Erp { get; set; }
    }
}
