/*
 * Holds the records kept in MongoDB for automatically generated contracts and discount coupons.
 * Each AutoContracts and DiscountCoupon gets a new ObjectId string as its key when constructed.
 * The static List, Get and SaveUpdate methods of AutoContracts all go through MongoDbAccess with
 * the same AutoContractHelper context. ConfirmOrDeclineContract loads a record, stamps the
 * customer's decision on it and upserts it back. A DiscountCoupon carries a list of ModuleDiscount
 * entries and renders them as one summary text.
 */
namespace Logic.Contract.Data
{

    public class AutoContracts //Classe armazenada apenas no MongoDb
    {
        /// <summary>
        /// Assigns a fresh ObjectId string as the key, so a new instance saved through SaveUpdate
        /// is inserted as a new document rather than matching an existing one.
        /// </summary>
        public AutoContracts()
        {
            AutoContractId = MongoDB.Bson.ObjectId.GenerateNewId().ToString();
        }

        public AutoContracts(int companyId, int customerId, string discountCouponId, double totalValue, string modulesObs, string discountObs)
        {
            AutoContractId = MongoDB.Bson.ObjectId.GenerateNewId().ToString();
            CompanyId = companyId;
            CustomerId = customerId;
            // The decision fields stay null until ConfirmOrDeclineContract fills them, so a null
            // ConfirmAutoContract marks a contract with no recorded decision yet.
            ConfirmDeclineByCustomerId = null;
            DiscountCouponId = discountCouponId;
            // Uses local server time, not UTC, as ConfirmOrDeclineContract does too.
            CreatedOn = System.DateTime.Now;
            ConfirmDate = null;
            ModulesObs = modulesObs;
            DiscountObs = discountObs;
            TotalValue = totalValue;
        }

        [MongoDB.Bson.Serialization.Attributes.BsonId]
        public string AutoContractId { get; set; }

        public int? ConfirmDeclineByCustomerId { get; set; }
        public int CompanyId { get; set; }
        public int CustomerId { get; set; }
        public string DiscountCouponId { get; set; }
        public bool? ConfirmAutoContract { get; set; }
        public System.DateTime? ConfirmDate { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public double TotalValue { get; set; }
        public string ModulesObs { get; set; }
        public string DiscountObs { get; set; }
        public string ConfirmDeclineComments { get; set; }

        public static System.Linq.IQueryable<AutoContracts> List()
        {
            return MongoDBHelper.MongoDbAccess.Listing<AutoContracts>(Contract.AutoContract.AutoContractHelper.AutoContractMongoContext);
        }

        /// <summary>
        /// Busca um AutoContract por id (ObjectId)
        /// </summary>
        public static AutoContracts Get(string autoContractId)
        {
            return MongoDBHelper.MongoDbAccess.Get<AutoContracts>(Contract.AutoContract.AutoContractHelper.AutoContractMongoContext, autoContractId);
        }
        public void SaveUpdate()
        {
            SaveUpdate(this);
        }

        /// <summary>
        /// Upsert keyed on AutoContractId: a record loaded with Get and saved again overwrites the
        /// stored document with that id.
        /// </summary>
        public static void SaveUpdate(AutoContracts autoContract)
        {
            MongoDBHelper.MongoDbAccess.UpdateOrInsertObject(Contract.AutoContract.AutoContractHelper.AutoContractMongoContext, autoContract, autoContract.AutoContractId);
        }

        /// <summary>
        /// When no record matches the id, returns silently without writing anything. An existing
        /// decision is not checked, so a second call replaces the earlier confirmation or decline.
        /// </summary>
        public static void ConfirmOrDeclineContract(string autoContractId, int confirmDeclineByCustomerId, bool confirmContract, string comment)
        {
            AutoContracts autoContract = MongoDBHelper.MongoDbAccess.Get<AutoContracts>(Contract.AutoContract.AutoContractHelper.AutoContractMongoContext, autoContractId);

            if (autoContract == null)
                return;

            autoContract.ConfirmDate = System.DateTime.Now;
            autoContract.ConfirmAutoContract = confirmContract;
            autoContract.ConfirmDeclineByCustomerId = confirmDeclineByCustomerId;
            autoContract.ConfirmDeclineComments = comment;

            SaveUpdate(autoContract);
        }
    }

    public class DiscountCoupon
    {
        public DiscountCoupon()
        {
            DiscountCouponId = MongoDB.Bson.ObjectId.GenerateNewId().ToString();
        }

        [MongoDB.Bson.Serialization.Attributes.BsonId]
        public string DiscountCouponId { get; set; }
        public int CompanyId { get; set; }
        public bool SuccessfullyUsed { get; set; }
        public System.DateTime CreatedOn { get; set; }
        public System.DateTime ExpireOn { get; set; }
        public int SalesManId { get; set; }
        public double ReportIxvetecCustomPriceMoreThanX { get; set; }
        public string Log { get; set; }
        public System.Collections.Generic.List<ModuleDiscount> ListModuleDiscounts { get; set; }

        /// <summary>
        /// Builds "Name: X% off Y mes(es) grátis" per module, joined by " | ". For example, A at
        /// 10% and B with 2 free months give "A: 10% off | B: 2 mes(es) grátis". Returns "-" for a
        /// null or empty list.
        /// </summary>
        public string GetCouponObsText()
        {
            string obsText = string.Empty;

            if (ListModuleDiscounts == null)
                return "-";

            for (int i = 0, l = ListModuleDiscounts.Count; i < l; i++)
            {
                ModuleDiscount moduleDiscount = ListModuleDiscounts[i];

                // A module with both values at zero writes no name or text, but it still receives
                // the separator below. So [A 10%, B none] yields "A: 10% off | ".
                if (moduleDiscount.DiscountPercentage > 0 || moduleDiscount.FreeMonths > 0)
                    obsText += string.Format("{0}:", moduleDiscount.ModuleName);

                if (moduleDiscount.DiscountPercentage > 0)
                    obsText += string.Format(" {0}% off", moduleDiscount.DiscountPercentage);

                if (moduleDiscount.FreeMonths > 0)
                    obsText += string.Format(" {0} mes(es) grátis", moduleDiscount.FreeMonths);

                // Appends the separator after every entry except the last, whether or not that
                // entry produced text.
                if (l != (i + 1))
                    obsText += " | ";
            }

            if (!string.IsNullOrEmpty(obsText))
                return obsText;

            return "-";
        }
    }

    public class ModuleDiscount
    {
        /// <summary>
        /// Nome do módulo/plano.
        /// </summary>
        public string ModuleName { get; set; }
        public int DiscountPercentage { get; set; }
        /// <summary>
        /// Meses grátis no módulo.
        /// </summary>
        public int FreeMonths { get; set; }
        /// <summary>
        /// Número auxiliar do módulo.
        /// </summary>
        public int AuxNumber { get; set; }

        public static ModuleDiscount CreateModuleDiscount(string moduleName, int auxNumber, int disPerc, int freeMonths)
        {
            return new ModuleDiscount()
            {
                ModuleName = moduleName,
                AuxNumber = auxNumber,
                DiscountPercentage = disPerc,
                FreeMonths = freeMonths
            };
        }
    }
}
