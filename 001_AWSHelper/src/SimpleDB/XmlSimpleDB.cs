using System;
using System.Collections.Generic;
using Amazon.SimpleDB.Model;
using XmlLib;
using XmlLib.Fazenda.Manifestation;

namespace AWSHelper.SimpleDB
{
    public class XmlSimpleDB : IXmlNfeDB
    {
        string clientCNPJ;
        string infNFeID;
        string anoEmissao;
        string mesEmissao;
        string diaEmissao;
        string uploadDate;
        string cnpjEmit;
        string nomeFantasiaEmit;
        string nomeFantasiaDest;
        string razaoSocialEmit;
        string razaoSocialDest;
        string numNFe;
        string valorNFe;
        string cnpjDest;
        string dataEmissao;
        string statusSolvobex;
        string obsSolvobex;
        string user;
        string infCTeID;
        string status;
        /// <summary>
        /// How the EVENTS AND EVENTSNAME WAS INTEGRATED:
        /// 
        /// EVENTSNAME is a array with the name of the events for each NFe, it may have null values for some nfes with just 1 or no EVENTS
        ///                The array data can be: empty string, "ERROR", , ";" using the way below for integrate with the Events argument
        /// 
        /// EVENTS     is IEnumerable of array of events encoded in base64(xml) separated by ";" , it may have null values for some nfes with just 1 or no EVENTS
        /// 
        /// </summary>
        public string EventsName { get; set; }
        /// <summary>
        /// How the EVENTS AND EVENTSNAME WAS INTEGRATED:
        /// 
        /// EVENTSNAME is a array with the name of the events for each NFe, it may have null values for some nfes with just 1 or no EVENTS
        ///                The array data can be: empty string, "ERROR", , ";" using the way below for integrate with the Events argument
        /// 
        /// EVENTS     is IEnumerable of array of events encoded in base64(xml) separated by ";" , it may have null values for some nfes with just 1 or no EVENTS
        /// 
        /// </summary>
        public string[] Events { get; set; }
        public string InfEventID { get; set; }
        public string tpEvent { get; set; }
        public EnumTypeOfManifestation EventType { get; set; }
        public EnumXmlType XmlType { get; set; }

        public string StatusSolvobex { get { return statusSolvobex; } set { statusSolvobex = value; } }
        public string ObsSolvobex { get { return obsSolvobex; } set { obsSolvobex = value; } }
        public string UserAlter { get { return user; } set { user = value; } }
        /// <summary>
        /// The stored value keeps digits only and at most 32 characters. The getter appends the
        /// numeric value of XmlType, so reading it back does not give what was set.
        /// </summary>
        public string ClientCNPJ {
            get { 
                var it = (int)XmlType;
                return clientCNPJ + it; 
            }
            set {
                clientCNPJ = AwsHelperUtility.TrimAndEnsureMaximumLength(AwsHelperUtility.EnsureNumericOnly(value),32);
            } 
        }
        /// <summary>
        /// Exactly value in simpleDB without CNPJs type
        /// </summary>
        public string ClientCNPJSimpleDBExacly { get {
                return clientCNPJ;
            }
        }
        /// <summary>
        /// It mades a substring removing the last char of ClientCNPJ
        /// </summary>
        public string ClientCNPJWithoutType { 
            get {
                // Drops one trailing character and expects a value in which the type suffix is
                // already included. Throws on an empty or null value.
                return clientCNPJ.Remove(clientCNPJ.Length - 1, 1);
            }
        } 
        public string InfNFeID {
            get {
                return infNFeID;
            }
            set {
                infNFeID = AwsHelperUtility.TrimAndEnsureMaximumLength(value, 44);
            }
        }
        public string InfCTeID {
            get {
                return infCTeID;
            }
            set {
                infCTeID = AwsHelperUtility.TrimAndEnsureMaximumLength(AwsHelperUtility.EnsureNumericOnly(value), 65);
            }
        }
        public string AnoEmissao {
            get {
                return anoEmissao;
            }
            set {
                anoEmissao = AwsHelperUtility.TrimAndEnsureMaximumLength(AwsHelperUtility.EnsureNumericOnly(value), 4);
            }
        }
        public string MesEmissao {
            get {
                // Stored zero-padded to two digits but returned unpadded, e.g. "03" is returned as
                // "3". Use NoFormatMonth to get the padded value.
                return mesEmissao.TrimStart('0');
            }
            set {
                // Keeps digits only, cuts to 2 characters, then pads, e.g. "3" becomes "03".
                mesEmissao = AwsHelperUtility.TrimAndEnsureMaximumLength(AwsHelperUtility.EnsureNumericOnly(value), 2).PadLeft(2,'0');
            }
        }
        public string DiaEmissao {
            get {
                return diaEmissao.TrimStart('0');
            }
            set {
                diaEmissao = AwsHelperUtility.TrimAndEnsureMaximumLength(AwsHelperUtility.EnsureNumericOnly(value), 2).PadLeft(2, '0');
            }
        }
        public string UploadDate {
            get {
                return uploadDate;
            }
            set {
                uploadDate = value;
            }
        }
        public string CNPJemit {
            get {
                return cnpjEmit;
            }
            set {
                cnpjEmit = AwsHelperUtility.TrimAndEnsureMaximumLength(value,14);
            }
        }
        public string CNPJdest {
            get {
                return cnpjDest;
            }
            set {
                cnpjDest = AwsHelperUtility.TrimAndEnsureMaximumLength(value, 14);
            }
        }
        public string NomeFantasiaEmit {
            get {
                return nomeFantasiaEmit;
            }
            set {
                nomeFantasiaEmit = AwsHelperUtility.TrimAndEnsureMaximumLength(value, 32).ToUpper();
            }
        }
        public string NomeFantasiaDest {
            get {
                return nomeFantasiaDest;
            }
            set {
                nomeFantasiaDest = AwsHelperUtility.TrimAndEnsureMaximumLength(value, 32).ToUpper();
            }
        }
        public string RazaoSocialEmit {
            get {
                return razaoSocialEmit;
            }
            set {
                razaoSocialEmit = AwsHelperUtility.TrimAndEnsureMaximumLength(value, 32).ToUpper();
            }
        }
        public string RazaoSocialDest {
            get {
                return razaoSocialDest;
            }
            set {
                razaoSocialDest = AwsHelperUtility.TrimAndEnsureMaximumLength(value, 32).ToUpper();
            }
        }
        public string NumNFe {
            get {
                if(string.IsNullOrEmpty(numNFe)) {
                    return string.Empty;
                }
                // Stored as 9 digits with leading zeros, e.g. "123" is stored as "000000123" and
                // returned as "123".
                return numNFe.TrimStart('0');
            }
            set {
                numNFe = AwsHelperUtility.TrimAndEnsureMaximumLength(AwsHelperUtility.EnsureNumericOnly(value), 9).PadLeft(9, '0');
            }
        }
        public string ValorNFe {
            get {
                return valorNFe;
            }
            set {
                valorNFe = AwsHelperUtility.TrimAndEnsureMaximumLength(value, 20);
            }
        }
        public string DataEmissao {
            get {
                if(anoEmissao != null && mesEmissao != null && diaEmissao != null) {
                    // Builds the date from the padded fields, e.g. "2020-03-07". The value passed
                    // to the setter is stored but never used by this getter.
                    return anoEmissao + "-" + mesEmissao.PadLeft(2, '0') + "-" + diaEmissao.PadLeft(2,'0');
                }
                return string.Empty;
            }
            set {
                dataEmissao = value;
            }
        }
        public string Status {
            get { return status; }
            set { status = value; }
        }
        public string StatusStr {
            get {
                return string.Empty;
            }
        }
        public DateTime Data { get; set; }
        public string NoFormatDay() {
            return diaEmissao;
        }
        public string NoFormatMonth() {
            return mesEmissao;
        }
        public string NoFormatNumNFe() {
            if (string.IsNullOrEmpty(numNFe)) {
                return string.Empty;
            }
            return numNFe.TrimStart('0');
        }
        public string FormatNumNFe() {
            if (string.IsNullOrEmpty(numNFe)) {
                return string.Empty;
            }
            return numNFe.PadLeft(9, '0');
        }
        public string CNPJWithFormat(string cnpj) {
            if (cnpj.Length == 14) {
                // A 14-digit CNPJ is formatted as 12.345.678/0001-90 and an 11-digit CPF as
                // 123.456.789-01. Any other length is returned unchanged. Throws on null.
                return cnpj.Substring(0, 2) + "." + cnpj.Substring(2, 3) + "." + cnpj.Substring(5, 3) + "/" + cnpj.Substring(8, 4) + "-" + cnpj.Substring(12, 2);
            }
            else if (cnpj.Length == 11) {
                return cnpj.Substring(0, 3) + "." + cnpj.Substring(3, 3) + "." + cnpj.Substring(6, 3) + "-" + cnpj.Substring(9, 2);
            }
            return cnpj;
        }

    }
}
