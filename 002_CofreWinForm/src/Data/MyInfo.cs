/*
 * Session fields that info.Save writes to conf.dat and info.Load reads back. [Serializable] lets
 * BinaryFormatter write every field.
 */
using System;
using CofreWinForm.Data;

namespace CofreWinForm.Data
{
    [Serializable()]
    internal class MyInfo
    {
        internal string cnpj = String.Empty;
        /// <summary>
        /// Defaults to 0 here, while the info.Save overloads pass 27017 unless given another port.
        /// </summary>
        internal int portMongo = 0;
        internal string myid = String.Empty;
        internal string companyName = String.Empty;
        internal string userName = String.Empty;
        internal string awsAccessKeyId = String.Empty;
        internal string awsSecretKey = String.Empty;
        internal string awsToken = String.Empty;
        internal DateTime expiration = DateTime.MaxValue;
          
        internal string domainDB = String.Empty;
        internal string sessionGuid = string.Empty;
        internal string restrictCNPJs = string.Empty;
        internal string restrictFolder = string.Empty;
        /// <summary>
        /// Nullable, so a stored value may be null as well as true or false.
        /// </summary>
        internal bool? DownloadCenterActive = false;
    }
}
