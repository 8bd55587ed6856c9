using System.Linq;

namespace AWSHelper
{
    /// <summary>
    /// Field normalisation for the stored XML records and the storage folder layout of the XMLs,
    /// the same layout MongoDBV2.XmlS3Path and XmlS3PathSingleEvent read back:
    /// XML\{client}\{cnpj}\{year}\{month}\{day}\{key}.xml, inutilizações without the day, and
    /// events under XML\{client}\Events\{InfEventID}.xml.
    /// </summary>
    public static class AwsHelperUtility
    {
        /// <summary>
        /// Trimmed value cut to maximumLength characters; null gives an empty string.
        /// </summary>
        public static string TrimAndEnsureMaximumLength(string value, int maximumLength)
        {
            if (value == null)
            {
                return string.Empty;
            }
            value = value.Trim();
            return value.Length > maximumLength ? value.Substring(0, maximumLength) : value;
        }

        /// <summary>
        /// Only the digits of value; null gives an empty string.
        /// </summary>
        public static string EnsureNumericOnly(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return new string(value.Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// Folder of a document by client, cnpj and emission date; a CT-e without recipient goes
        /// to "SemDestinatário", as XmlS3Path looks it up.
        /// </summary>
        public static string MountingS3XmlPath(bool isCte, string clientCnpj, string cnpj, string year, string month, string day, string xmlKey, string separator, out string fileName)
        {
            if (isCte && cnpj == "Sem Destinatário")
            {
                cnpj = "SemDestinatário";
            }
            fileName = xmlKey + ".xml";
            return "XML" + separator + clientCnpj + separator + cnpj + separator + year + separator + month + separator + day;
        }

        /// <summary>
        /// Folder without the day, as the inutilização layout.
        /// </summary>
        public static string MountingS3XmlPathUnused(string clientCnpj, string cnpj, string year, string month, string xmlKey, string separator, ref string fileName)
        {
            fileName = xmlKey + ".xml";
            return "XML" + separator + clientCnpj + separator + cnpj + separator + year + separator + month;
        }

        public static string MountingS3XmlPathEvent(string clientCnpj, string infEventId, string separator, out string fileName)
        {
            fileName = infEventId + ".xml";
            return "XML" + separator + clientCnpj + separator + "Events";
        }
    }
}
