/*
 * One stored pending NSU for a certificate and XML type, where Tries counts failed rechecks and
 * DtLastTry records the latest attempt.
 */
using System;
using EnumXmlType = XmlLib.EnumXmlType;

namespace CofreWinForm.DownloadCenter.Helper
{
    public class MissingNsu
    {
        public int Id { get; set; }
        public string Nsu { get; set; }
        public string CnpjCertificate { get; set; }
        public EnumXmlType XmlType { get; set; }
        public int Tries { get; set; }
        public string TryMessage { get; set; }
        public DateTime DtCreated { get; set; }
        public DateTime DtLastTry { get; set; }
    }
}
