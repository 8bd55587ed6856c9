/*
 * Holds one company's contract data for emission: the company, payment rule, general limit date
 * and note, one optional plan per module, customers and uploaded files. The whole object graph is
 * turned into a byte array with BinaryFormatter and rebuilt from one, so every type it references
 * must also be serializable. NameActiveModules reads the five plan properties to build a readable
 * list of the modules in use.
 */
using Logic.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Logic.Plan
{
    [Serializable]
    public class CompanyContractEmissionObj
    {
        public Company Company { get; set; }

        public PaymentRule PaymentRule { get; set; }

        public DateTime? GeneralLimitDate { get; set; }

        public string GeneralObs { get; set; }

        public CofrePlan CofrePlan { get; set; }

        public NfePlan NfePlan { get; set; }

        public FolhaPlan FolhaPlan { get; set; }

        public EmissorPlan EmissorPlan { get; set; }

        public SpedPlan SpedPlan { get; set; }

        public List<Customer> Customers { get; set; }

        public List<FileUpload> files { get; set; }

        public static byte[] CompanyContractEmissionObjToByteArray(CompanyContractEmissionObj obj)
        {
            // A null object gives a null array instead of throwing.
            if (obj == null) return null;
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, obj);
            return ms.ToArray();
        }

        public static CompanyContractEmissionObj ByteArrayToCompanyContractEmissionObj(byte[] arrBytes)
        {
            // There is no null check here, so a null array throws on its Length; the stream is
            // rewound because Write leaves its position at the end.
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binForm = new BinaryFormatter();
            memStream.Write(arrBytes, 0, arrBytes.Length);
            memStream.Seek(0, SeekOrigin.Begin);
            CompanyContractEmissionObj obj = (CompanyContractEmissionObj)binForm.Deserialize(memStream);
            return obj;
        }

        public string NameActiveModules()
        {
            string availableModules = string.Empty;
            // A missing plan counts as inactive. With Cofre and Sped active the text becomes
            // "Cofre, Sped, " and the trim below leaves "Cofre, Sped"; with none active it stays
            // empty.
            availableModules += CofrePlan?.Active ?? false ? "Cofre, " : string.Empty;
            availableModules += NfePlan?.Active ?? false ? "Nfe, " : string.Empty;
            availableModules += FolhaPlan?.Active ?? false ? "Folha, " : string.Empty;
            availableModules += EmissorPlan?.Active ?? false ? "Emissor, " : string.Empty;
            availableModules += SpedPlan?.Active ?? false ? "Sped, " : string.Empty;

            if(!string.IsNullOrEmpty(availableModules))
                availableModules = availableModules.Remove(availableModules.Length - 2);

            return availableModules;
        }
    }
}
