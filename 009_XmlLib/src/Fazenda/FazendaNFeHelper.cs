using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Serialization;

namespace XmlLib.Fazenda
{
    /// <summary>
    /// XML serialization of the SEFAZ schema classes, and the client certificate from its stored
    /// PFX.
    /// </summary>
    public static class FazendaNFeHelper
    {
        /// <summary>
        /// Serializes without the XML declaration and the xsi/xsd namespace declarations, which the
        /// signed event message must not carry; the schema namespace is the default one, so the
        /// elements keep their plain names.
        /// </summary>
        public static XmlDocument SerializeObjToXmlNodeV2(object obj, Type type)
        {
            var root = (XmlRootAttribute)Attribute.GetCustomAttribute(type, typeof(XmlRootAttribute));
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, root?.Namespace ?? string.Empty);

            var settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (var stringWriter = new StringWriter())
            {
                using (var xmlWriter = XmlWriter.Create(stringWriter, settings))
                {
                    new XmlSerializer(type).Serialize(xmlWriter, obj, namespaces);
                }

                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(stringWriter.ToString());
                return xmlDoc;
            }
        }

        /// <summary>
        /// The message element a SEFAZ service takes as its data parameter.
        /// </summary>
        public static XmlNode SerializeObjToXmlNode(object obj, Type type)
        {
            return SerializeObjToXmlNodeV2(obj, type).DocumentElement;
        }

        /// <summary>
        /// The certificate with its private key from the PFX bytes and password the download
        /// centre keeps.
        /// </summary>
        public static X509Certificate2 GetCertificate(byte[] pfx, string password)
        {
            return new X509Certificate2(pfx, password, X509KeyStorageFlags.Exportable);
        }

        public static object DeserializeObj(string xml, Type type)
        {
            using (var stringReader = new StringReader(xml))
            {
                return new XmlSerializer(type).Deserialize(stringReader);
            }
        }
    }
}
