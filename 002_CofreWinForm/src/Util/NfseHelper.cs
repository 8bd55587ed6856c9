using CofreWinForm.DownloadCenter;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace CofreWinForm.Util
{
    /// <summary>
    /// The NFS-e settings of a certificate, kept in the download centre's settings under
    /// "{cnpj}.{name}", and the binary form in which the São Paulo portal's company list is stored.
    /// </summary>
    public static class NfseHelper
    {
        /// <summary>
        /// Password of the municipality's NFS-e service, for the layouts that ask for one.
        /// </summary>
        public static string GettingMunicipioPassword(string cnpj)
        {
            var value = string.Empty;
            return ConfigDownCenter.GettingValue(cnpj + ".MunicipioPassword", ref value, string.Empty);
        }

        public static void SettingMunicipioPassword(string cnpj, string password)
        {
            var value = string.Empty;
            ConfigDownCenter.SettingValue(cnpj + ".MunicipioPassword", password, ref value);
        }

        /// <summary>
        /// Login or pass phrase of the municipality's NFS-e service, for the layouts that ask for one.
        /// </summary>
        public static string GettingMunicipioPhraseOrLogin(string cnpj)
        {
            var value = string.Empty;
            return ConfigDownCenter.GettingValue(cnpj + ".MunicipioPhraseOrLogin", ref value, string.Empty);
        }

        public static void SettingMunicipioPhraseOrLogin(string cnpj, string phraseOrLogin)
        {
            var value = string.Empty;
            ConfigDownCenter.SettingValue(cnpj + ".MunicipioPhraseOrLogin", phraseOrLogin, ref value);
        }

        /// <summary>
        /// Whether the notes the company issued are downloaded (on unless turned off).
        /// </summary>
        public static bool GetEnableNfseServicePrestado(string cnpj)
        {
            bool? value = null;
            return ConfigDownCenter.GettingValue(cnpj + ".NfseServicePrestado", ref value, true);
        }

        public static void SetEnableNfseServicePrestado(string cnpj, bool enable)
        {
            bool? value = null;
            ConfigDownCenter.SettingValue(cnpj + ".NfseServicePrestado", enable, ref value);
        }

        /// <summary>
        /// Whether the notes the company's providers issued to it are downloaded (on unless turned off).
        /// </summary>
        public static bool GetEnableNfseServiceTomado(string cnpj)
        {
            bool? value = null;
            return ConfigDownCenter.GettingValue(cnpj + ".NfseServiceTomado", ref value, true);
        }

        public static void SetEnableNfseServiceTomado(string cnpj, bool enable)
        {
            bool? value = null;
            ConfigDownCenter.SettingValue(cnpj + ".NfseServiceTomado", enable, ref value);
        }

        /// <summary>
        /// The providers of the certificate's company in the old format "cnpj|im;cnpj|im;", which
        /// NfsePrestador.MigrationNfseOldTableToNew moves into their own table.
        /// </summary>
        public static string GettingListCnpjPrestador(string cnpj)
        {
            var value = string.Empty;
            return ConfigDownCenter.GettingValue(cnpj + ".ListCnpjPrestador", ref value, string.Empty);
        }

        /// <summary>
        /// The object in BinaryFormatter form (its type must be Serializable); null gives null.
        /// </summary>
        public static byte[] ToByteArray<T>(this T obj)
        {
            if (obj == null)
                return null;

            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, obj);
                return stream.ToArray();
            }
        }
    }
}
