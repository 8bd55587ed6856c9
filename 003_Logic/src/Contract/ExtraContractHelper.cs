/*
 * Builds an extra contract of the Report kind from a JSON form payload, fills its fields and
 * additional properties, and passes it to the extra-contract service resolved from the IoC
 * container to be saved. The class also turns lists of extra contracts into byte arrays and back
 * with BinaryFormatter. It returns the additional property definitions for a type name and joins
 * contract types into a comma-separated string. The methods share no state, so each call stands
 * alone.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Dynamic;

namespace Logic.Contract
{
    public static class ExtraContractHelper
    {
        /// <summary>
        /// Returns the Report contract's additional property definitions when the name matches the
        /// Report enum member's text, and null for any other name.
        /// </summary>
        public static List<ExtraContractAdditionalProps> GetExtraContractAdditionalProps(string extraContractType)
        {
            if (extraContractType == EnumExtraContractType.Report.ToString())
            {
                return new ReportContract().AdditionalProps;
            }

            return null;
        }

        public static void SaveExtraContract(int? contractPlanId, int? extraContractId, string json)
        {
            dynamic obj = Newtonsoft.Json.JsonConvert.DeserializeObject(json);

            var typeStr = obj.ExtraContractType;
            var active = obj.Active;
            // Removes spaces, the "R$" prefix and the dot thousands separators, then turns the
            // comma into the decimal point, so "R$ 1.234,56" becomes "1234.56" for the
            // invariant-culture parse below.
            var val = obj.Value.ToString().Replace(" ", string.Empty).Replace("R$", string.Empty).Replace(".", string.Empty).Replace(",", ".");
            var obs = obj.Obs;
            string lastReadjust = obj.LastReadjust;
            string limitDate = obj.LimitDate;
            string additionalProps = obj.AdditionalProps.ToString();

            IExtraContract extraContractInserted;

            // Any type other than Report throws here, before any field is set or the service is
            // called.
            if (typeStr == EnumExtraContractType.Report)
                extraContractInserted = new ReportContract();
            else
                throw new Exception("EnumExtraContractType Invalid");

            extraContractInserted.Active = active;
            extraContractInserted.Value = Decimal.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
            extraContractInserted.Obs = obs;
            extraContractInserted.LastReadjust = Utils.Common.DateConverter2(lastReadjust);
            extraContractInserted.LimitDate = Utils.Common.DateConverter(limitDate);
            extraContractInserted.RefreshDate = DateTime.Now;
            extraContractInserted.ContractedDate = DateTime.Now;

            if (typeStr == EnumExtraContractType.Report)
            {
                // AdditionalProps holds "name+=+value" entries joined by ";;". Empty entries, such
                // as the one after a trailing ";;", are skipped, and each non-empty entry must
                // contain "+=+" or reading pair[1] throws.
                var additionalpropskeyvalue = additionalProps.Split(new string[] { ";;" }, StringSplitOptions.None);
                foreach (var key in additionalpropskeyvalue)
                {
                    if (!string.IsNullOrEmpty(key))
                    {
                        var pair = key.Split(new string[] { "+=+" }, StringSplitOptions.None);
                        extraContractInserted.SetAdditionalPropValue(pair[0], pair[1]);
                    }
                }
            }

            Infrastructure.IoC.Resolve<IExtraContractService>().SaveUpdateExtraContract(contractPlanId, extraContractId, extraContractInserted);
        }

        public static byte[] ListExtraContractToByteArray(List<IExtraContract> obj)
        {
            // A null list gives null, which ByteArrayToListExtraContract turns back into null.
            if (obj == null)
            {
                return null;
            }

            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, obj);
            return ms.ToArray();
        }

        public static List<IExtraContract> ByteArrayToListExtraContract(byte[] arrBytes)
        {
            if (arrBytes == null)
            {
                return null;
            }

            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binForm = new BinaryFormatter();
            memStream.Write(arrBytes, 0, arrBytes.Length);
            // The stream is rewound after writing so that Deserialize starts reading at the first
            // byte.
            memStream.Seek(0, SeekOrigin.Begin);

            return (List<IExtraContract>)binForm.Deserialize(memStream);
        }

        public static string ContractedModulesSeparatedByComma(List<IExtraContract> list)
        {
            // A null list throws, and an empty list gives an empty string.
            return string.Join(",", list.Select(i => i.ExtraContractType.ToString()));
        }
    }
}
