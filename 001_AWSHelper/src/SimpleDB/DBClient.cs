/*
 * Holds a client's SimpleDB settings and the rules that limit which CNPJs it may see. Index table
 * names are derived from the number in the client's domain name, and the client key is derived
 * from the inherited cnpj and XmlType. A ';'-separated restriction list drives both a query filter
 * fragment and in-memory checks on single values or records. The list is split once and the array
 * is cached, so changing RestrictsCnpjs after the first read has no effect on the array.
 */
using System;
using System.Linq;
using System.Text;
using Amazon.SimpleDB;
using Amazon;
using Amazon.SimpleDB.Model;
using XmlLib;

namespace AWSHelper.SimpleDB
{
    public class DBClient : AWSCredentials
    {
        public string domainKeyword = "Cofre";
        string localClientFolder;
        /// <summary>
        /// Kept as text ("299"), ready to be placed into a query string.
        /// </summary>
        string limit = "299";
        string nextToken;
        string domainClientDB = string.Empty;
        string domainCTeClientDB = string.Empty;
        string restrictsCnpjs;
        string[] restrictsCnpjArray;

        
        public string TableNameDynamoDB {
            get {
                return "CofreCFe2";
            }
        }

        public string CNPJEmitIndexTable { get { return CNPJEmitIndexTableMethod(DomainClientDB); } }
        /// <summary>
        /// Groups domains 20 at a time. Example: "Cofre45" becomes "45", 45 / 20 = 2.25, rounded up
        /// to 3, giving "CNPJEmitIndex3"; domains 1 to 20 map to table 1. A remainder that is not a
        /// whole number makes Convert.ToInt32 throw.
        /// </summary>
        public string CNPJEmitIndexTableMethod(string domainClientDB) {
            return "CNPJEmitIndex"+ Convert.ToInt32(Math.Ceiling(Convert.ToInt32(domainClientDB.Replace(domainKeyword, string.Empty)) / 20f));
        }
        public string CNPJDestIndexTable { get { return CNPJDestIndexTableMethod(DomainClientDB); } }
        /// <summary>
        /// Same grouping as CNPJEmitIndexTableMethod, with the destination prefix.
        /// </summary>
        public string CNPJDestIndexTableMethod(string domainClientDB) {
            return "CNPJDestIndex"+ Convert.ToInt32(Math.Ceiling(Convert.ToInt32(domainClientDB.Replace(domainKeyword, string.Empty)) / 20f));
        }
        public string DomainClientDB { get { return domainClientDB; } 
            set { domainClientDB = value; } 
        } 
        public string DomainCTeClientDB {
            get { return domainCTeClientDB; }
            set { domainCTeClientDB = value; }
        }
        public string LocalClientFolder { get { return localClientFolder; } set { localClientFolder = value; } }
        public string ClientCNPJ { 
            get {
                // The integer value of XmlType is appended for CCe, Evento and Inutilizada,
                // CTeEvento uses cnpj alone, and every other type gets the NFe value appended.
                if( XmlType == EnumXmlType.CCe) {
                    return cnpj + (int)XmlType;
                } else  if (XmlType == EnumXmlType.Evento ) {
                    return cnpj + (int)XmlType;
                }
                else if (XmlType ==EnumXmlType.Inutilizada) {
                    return cnpj + (int)XmlType;
                }
                else if (XmlType == EnumXmlType.CTeEvento) {
                    return cnpj; // nÃ£o existe ProtoCTe
                }
                return cnpj + (int)EnumXmlType.NFe;
            }
        }
        public EnumXmlType XmlType { get; set; }
        public string Limit { get { return limit; } }
        public string NextToken { get { return nextToken; } set { nextToken = value; } }
        public string RestrictsCnpjs { get { return restrictsCnpjs; } set { restrictsCnpjs = value; } }
        public string[] RestrictCnpjArray
        {
            get {
                // Split on first read and cached; reading this while RestrictsCnpjs is null
                // throws, so callers check RestrictsCnpjs first. A trailing ";" adds an empty
                // entry.
                if(restrictsCnpjArray == null) {
                    restrictsCnpjArray = RestrictsCnpjs.Split(';');
                }
                return restrictsCnpjArray;
            }
        }
        public string ClientCNPJt(IXmlNfeDB xmlNfeDB) {
            return xmlNfeDB.ClientCNPJ;
        }

        /// <summary>
        /// An empty restriction list allows everything; otherwise only an exact match is allowed. A
        /// match on an empty entry counts as not allowed, because the value found is empty.
        /// </summary>
        public bool CNPJAllowed(string cnpj) {
            if (!string.IsNullOrEmpty(RestrictsCnpjs)) {
                if(!string.IsNullOrEmpty(RestrictCnpjArray.FirstOrDefault(i => i == cnpj))) {
                    return true;
                }
                return false; ;
            }
            return true;
        }

        /// <summary>
        /// cnpjIndex sets if request of the names are of table with emit/dest columns if false and emit for cnpj
        /// </summary>
        /// <param name="cnpjIndex"></param>
        /// <returns></returns>
        public string QueryRestrictsCNPJs(bool cnpjIndex) {
            // Example: "111;222" yields "AND (CNPJdest = '111' OR CNPJemit = '111' OR CNPJdest =
            // '222' OR CNPJemit = '222' )", ready to be added after an existing condition. Both
            // values of cnpjIndex produce the same text.
            if (!string.IsNullOrEmpty(RestrictsCnpjs)) {
                int countRestrictCnpjArray =  RestrictCnpjArray.Count();
                if (countRestrictCnpjArray == 0) {
                    return string.Empty;
                }
                StringBuilder sbRestrictQuery = new StringBuilder();
                sbRestrictQuery.Append("AND (");
                for (int i = 0; i < countRestrictCnpjArray; i++) {
                    // Doubles single quotes so a value cannot end the quoted literal early.
                    string restrictCNPJ= RestrictCnpjArray[i].Replace("'", "''");
                    if (i>0) {
                        sbRestrictQuery.Append("OR ");
                    }
                    if (!cnpjIndex) {
                        sbRestrictQuery.Append($"CNPJdest = '{restrictCNPJ}' OR CNPJemit = '{restrictCNPJ}' ");
                    }
                    else {
                        // All CNPJs are index by CNPJdest and CNPJemit in one table, it may have the same cnpj in both fields...
                        sbRestrictQuery.Append($"CNPJdest = '{restrictCNPJ}' OR CNPJemit = '{restrictCNPJ}' ");
                    }
                }
                sbRestrictQuery.Append(")");
                return sbRestrictQuery.ToString();
            }
            return string.Empty;
        }

        public bool XmlIsAllow(XmlSimpleDB xml) {
            return (XmlIsAllow(xml.CNPJemit, xml.CNPJdest));
        }

        /// <summary>
        /// Allowed when there is no restriction list, or when either the issuer or the recipient
        /// equals any entry in it.
        /// </summary>
        public bool XmlIsAllow(string cnpjEmit, string cnpjDest) {
            if (!string.IsNullOrEmpty(RestrictsCnpjs)) {

                int countRestrictCnpjArray = RestrictCnpjArray.Count();
                if (countRestrictCnpjArray == 0) {
                    return true; ;
                }
                for (int i = 0; i < countRestrictCnpjArray; i++) {
                    var cnpjRestriction = RestrictCnpjArray[i];
                    if (cnpjEmit == cnpjRestriction) {
                        return true;
                    }
                    else if(cnpjDest == cnpjRestriction) {
                        return true;
                    }
                }
                return false;

            } else {
                return true;
            }
        }

    }
}
