using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Logic.Contract.Data;
using Logic.Data;
using Logic.Setting;
using Logic.Plan;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Logic.Logging;
using Logic.Infrastructure;
using Logic.Amazon;
using MongoDBHelper;
using System.Globalization;
using MongoDB.Bson;

namespace Logic.Contract.AutoContract
{
    public class AutoContractHelper
    {
        #region Propriedades

        #region MongoContext

        private static MongoDBHelper.MongoDbContext _autoContractMongoContext;

        public static MongoDBHelper.MongoDbContext AutoContractMongoContext
        {
            get
            {
              // Built lazily once and cached for the process. The first access with a bad port
              // setting throws from Convert.ToInt32. The check is not synchronized, so concurrent
              // first calls may each build a context.
              if (_autoContractMongoContext != null)
                return _autoContractMongoContext;

              var settingService = IoC.Resolve<ISettingService>();
              var dbName = settingService.GetSettingValue("Ixvetec.MongoDB.General.DataBaseName", "Ixvetec");
              var port = settingService.GetSettingValue("Ixvetec.MongoDB.General.PortMongoDB", "27000");
              _autoContractMongoContext = MongoDbContext.MongoDbContextGeneralFactory(dbName, IoC.Resolve<IAWSnMongoDBFactory>().UrlMongoDb(Convert.ToInt32(port)));

              return _autoContractMongoContext;
            }
        }

        #endregion

        #endregion



        #region Métodos Auxiliares

        /// <summary>
        /// Primeiro Objeto da coleção que está no MongoDB
        /// </summary>
        public static T FirstOnCollection<T>()
        {
            // Throws if the collection holds no T. Callers assume the factories below have seeded
            // one offer per module type. If there are several, which one comes first depends on
            // the listing order.
            return MongoDbAccess.Listing<T>(AutoContractMongoContext).First();
        }

        #endregion

        #region Rural


        public static double ContractRural(Company comp, Customer currentCustomer, DiscountCoupon discountCoupon, int numberOfXml)
        {
            var ruralModuleDiscount = discountCoupon?.ListModuleDiscounts?.FirstOrDefault(i => i.ModuleName == "Rural");

            // The static RuralContract.CalculatePrice is used here, not the stored offer read by
            // FirstOnCollection, so ContractRuralFactory's seeded prices are not read by this
            // method.
            var createdRural = RuralContract.CalculatePrice(numberOfXml); //Cálculo do Rural antigo não havendo desconto
            // DiscountPercentage is divided by 100 as a percentage. Example: 120 with 25 gives 120
            // - 0.25 × 120 = 90. Only the first "Rural" entry in the coupon counts, and a missing
            // coupon or list means no discount.
            var priceRural = ruralModuleDiscount == null ? createdRural : createdRural - (ruralModuleDiscount.DiscountPercentage / 100.0) * createdRural; //Se encontrou um cupo de desconto ao cliente, calcula o desconto percentual


            IoC.Resolve<IPlanService>().EditObsNfePlan(comp, "{Rural} [Auto-Contrato]", priceRural);

            //Log a contratação do rural, o valor do desconto dado e o cópia da obs
            var log = string.Format("{0} - {1}, {2}:", DateTime.Now, comp.CompanyID, currentCustomer.Name)
              + string.Format("Auto-Contrato Rural. Value: {0}, RuralObs: [Auto-Contrato]", priceRural);
            IoC.Resolve<ICompanyContractLogService>().AddCompanyContractLog(comp.CompanyID, log);

            //Retorna o valor do Contrato criado
            return priceRural;
        }

        #endregion
        #region Folha

        public static double ContractFolha(Company comp, Customer currentCustomer, DiscountCoupon discountCoupon)
        {
            var folhaContract = AutoContractHelper.FirstOnCollection<FolhaContract>();


            //Procura e adquire criteriosamente, um desconto por módulo criado pelo customSucess
            var folhaModuleDiscount = discountCoupon?.ListModuleDiscounts?.FirstOrDefault(i => i.ModuleName == "Folha");

            var createdFolha = folhaContract.Price; //Cálculo do Folha antigo não havendo desconto
            // Same percentage rule as the other modules. Example: 99 with 10 gives 89.1. The
            // module name must match "Folha" exactly.
            var priceFolha = folhaModuleDiscount == null ? createdFolha : createdFolha - (folhaModuleDiscount.DiscountPercentage / 100.0) * createdFolha; //Se encontrou um cupo de desconto ao cliente, calcula o desconto percentual

            //Salva planos
            IoC.Resolve<IPlanService>().ContractFolhaPlan(comp, true, String.Empty, priceFolha.ToString(new System.Globalization.CultureInfo("pt-BR")), "[Auto-Contrato]", null, DateTime.Now);

            //Log a contratação do folha, o valor do desconto dado e o cópia da obs
            var log = string.Format("{0} - {1}, {2}:", DateTime.Now, comp.CompanyID, currentCustomer.Name)
              + string.Format("Auto-Contrato Folha. Value: {0}, FolhaObs: [Auto-Contrato]", priceFolha);
            IoC.Resolve<ICompanyContractLogService>().AddCompanyContractLog(comp.CompanyID, log);

            //Retorna o valor do Contrato criado
            return priceFolha;
        }

        #endregion
        #region Emissor

        public static double ContractEmissor(Company comp, Customer currentCustomer, DiscountCoupon discountCoupon, int userNumber)
        {
            var emissorContract = AutoContractHelper.FirstOnCollection<EmissorContract>();

            //Procura e adquire criteriosamente, um desconto por módulo criado pelo customSucess
            var emissorModuleDiscount = discountCoupon?.ListModuleDiscounts?.FirstOrDefault(i => i.ModuleName == "Emissor");

            var createdEmissor = emissorContract.CalculatePrice(userNumber); //Cálculo do Emissor antigo não havendo desconto
            // The discount applies to the total for all users. Example: 3 users × 89 = 267, and at
            // 20 % that gives 213.6.
            var priceEmissor = emissorModuleDiscount == null ? createdEmissor : createdEmissor - (emissorModuleDiscount.DiscountPercentage / 100.0) * createdEmissor; //Se encontrou um cupo de desconto ao cliente, calcula o desconto percentual


            IoC.Resolve<IPlanService>().ContractEmissorPlan(comp, true, true, userNumber.ToString(), priceEmissor.ToString(new System.Globalization.CultureInfo("pt-BR")), "[Auto-Contrato]", null, DateTime.Now);

            //Log a contratação do emissor, o valor do desconto dado e o cópia da obs
            var log = string.Format("{0} - {1}, {2}:", DateTime.Now, comp.CompanyID, currentCustomer.Name)
              + string.Format("Auto-Contrato Emissor. Value: {0}, EmissorObs: [Auto-Contrato]", priceEmissor);
            IoC.Resolve<ICompanyContractLogService>().AddCompanyContractLog(comp.CompanyID, log);

            //Retorna o valor do Contrato criado
            return priceEmissor;
        }

        #endregion
        #region Report

        public static double ContractReport(Company comp, Customer currentCustomer, DiscountCoupon discountCoupon, int retentionMonth, double nfePrice, int cofreXmlStorage)
        {
            var reportContract = AutoContractHelper.FirstOnCollection<ReportContract>();

            //Procura e adquire criteriosamente, um desconto por módulo criado pelo customSucess
            var reportModuleDiscount = discountCoupon?.ListModuleDiscounts?.FirstOrDefault(i => i.ModuleName == "Report");

            // The coupon's custom price is passed into the formula and can override it there, so
            // the module percentage below is applied on top of that override too.
            var createdReport = reportContract.CalculatePrice(retentionMonth, nfePrice, cofreXmlStorage, discountCoupon?.ReportIxvetecCustomPriceMoreThanX);//Cálculo do Report antigo não havendo desconto
            var priceReport = reportModuleDiscount == null ? createdReport : createdReport - (reportModuleDiscount.DiscountPercentage / 100.0) * createdReport;//Se encontrou um cupo de desconto ao cliente, calcula o desconto percentual

            //Objeto Dinâmico para dar replace no ExtraContract
            dynamic extraContract = new JObject();
            extraContract.ExtraContractType = EnumExtraContractType.Report; //EnumExtraContractType
            extraContract.Active = true;
            extraContract.Obs = "[Auto-Contrato]";
            // The date and the value are stored as pt-BR strings inside JSON, so they are not ISO
            // dates or invariant numbers. Readers of AdditionalProps and Value have to parse them
            // with that culture.
            extraContract.LastReadjust = DateTime.Now.ToString(new System.Globalization.CultureInfo("pt-BR")); //Faz a contratação com data de hj
            extraContract.LimitDate = null; //Por tanto manda o limite nulo
            // AdditionalProps uses the "key+=+value;;" form, for example "RetentionMonths+=+12;;".
            extraContract.AdditionalProps = String.Format("RetentionMonths+=+{0};;", retentionMonth);
            extraContract.Value = priceReport.ToString(new System.Globalization.CultureInfo("pt-BR"));

            // If the company has no contracted record, both ids go to SaveExtraContract as null.
            var companyContracted = IoC.Resolve<IPlanService>().GetCompanyContracted(Convert.ToInt32(comp.CompanyID));

            //Salva extraContract
            ExtraContractHelper.SaveExtraContract((int?)companyContracted?.ContractedID, (int?)companyContracted?.ExtraContractId, extraContract.ToString());


            //Log a contratação do report, o valor do desconto dado e o cópia da obs
            var log = string.Format("{0} - {1}, {2}:", DateTime.Now, comp.CompanyID, currentCustomer.Name)
              + string.Format("Auto-Contrato Report. Value: {0}, ReportObs: [Auto-Contrato]", priceReport);
            IoC.Resolve<ICompanyContractLogService>().AddCompanyContractLog(comp.CompanyID, log);

            //Retorna o valor do Contrato criado
            return priceReport;
        }

        #endregion



        #region Fábricas

        public static void ContractFactory()
        {
            //Folha
            var folha = new FolhaContract()
            {
                Name = "Folha",
                Description = "Com o Folha IXVETEC, fica muito mais fácil e rápido emitir a Folha de Pagamento de sua empresa.",
                ImageUrl = "https://app.ixvetec.example/Images/logos-console/folha.png",
                Price = 99,
                OldPrice = 150
            };
            // New offers get a fresh ObjectId in their constructors, so every run of this method
            // adds another document rather than updating the existing one. FirstOnCollection then
            // keeps returning whichever offer is listed first.
            MongoDbAccess.UpdateOrInsertObject(AutoContractMongoContext, folha, folha.AutoContractId);



            //Emissor
            var emissor = new EmissorContract()
            {
                Name = "Emissor",
                Description = "Agora fica mais fácil administrar a emissão de suas NF-es. " +
                "Através de uma interface simples e fácil de usar, você poderá cadastrar Clientes " +
                "e Produtos apenas uma vez!",
                ImageUrl = "https://app.ixvetec.example/Images/logos-console/emissor40.png",
                Price = 89,
                OldPrice = 100
            };
            MongoDbAccess.UpdateOrInsertObject(AutoContractMongoContext, emissor, emissor.AutoContractId);



            //Report
            var report = new ReportContract() //Esquema com valores venta retirada do base e aumentando um pouco mais, na solicitação de financeiro!
            {
                Name = "Report",
                Description = "Gere Relatórios avançados e customizados de todos os seus xml (NF-e, CT-e, NFC-e e CF-e)",
                ImageUrl = "https://app.ixvetec.example/images/logos-console/Report.png",
                Price = 0,//Usado apenas a fórmula
                OldPrice = 0.001876,//Usado apenas a fórmula
                MaxCofreXmlStorageForAutomaticCalculation = 30000, //Limite Máximo inicial para calculo automático, após isso será usado o valor na hora da criação do desconto
                MinPrice = 119,
                PricePerXmlPerRetentionMonth = 0.001579,
            };
            MongoDbAccess.UpdateOrInsertObject(AutoContractMongoContext, report, report.AutoContractId);
        }

        public static void ContractRuralFactory()
        {
            //Rural
            var rural = new RuralContract()
            {
                Name = "Rural",
                Description = "Baixe xml's de Produtor Rural automaticamente pelo certificado digital",
                ImageUrl = "https://app.ixvetec.example/Images/logos-console/nfe.png",
                Price = 120,
                OldPrice = 160
            };
            MongoDbAccess.UpdateOrInsertObject(AutoContractMongoContext, rural, rural.AutoContractId);
        }


        #endregion

        #region Coupon

        public static bool SaveDiscountCoupon(int salesManId, int companyToApplyCoupon, double reportIxvetecCustomPriceMoreThanX, List<ModuleDiscount> listModuleDiscount)
        {
            var discountCoupon = new DiscountCoupon()
            {
                SuccessfullyUsed = false,
                CompanyId = companyToApplyCoupon,
                CreatedOn = DateTime.Now,
                ExpireOn = DateTime.Now.AddHours(30),
                SalesManId = salesManId,
                ReportIxvetecCustomPriceMoreThanX = reportIxvetecCustomPriceMoreThanX,
                ListModuleDiscounts = listModuleDiscount
            };

            //Verifica se a empresa já não tem um coupon, se tiver altera, se não cria.
            var oldCoupon = GetDiscountCoupon(companyToApplyCoupon);
            if (oldCoupon != null)
            {
                // Replacing a coupon overwrites every field, including all module discounts, but
                // appends to the existing log so the record of who edited it is kept.
                discountCoupon.Log = oldCoupon.Log + string.Format("/ Atualizado por Usuário Id: {0}", salesManId);
                discountCoupon.DiscountCouponId = oldCoupon.DiscountCouponId;
                MongoDbAccess.UpdateOrInsertObject(AutoContractMongoContext, discountCoupon, oldCoupon.DiscountCouponId);
            }
            else
            {
                discountCoupon.Log = string.Format("Criado por Usuário Id: {0}", salesManId);
                MongoDbAccess.SaveObject(AutoContractMongoContext, discountCoupon);
            }


            // Always returns true. Storage failures surface as exceptions instead.
            return true;
        }
        /// <summary>
        /// Obtém um desconto do tipo DiscountCoupon da coleção DiscountCoupons
        /// </summary>
        /// <param name="companyId">Id da empresa a ser buscado</param>
        /// <returns>DiscountCoupon</returns>
        public static DiscountCoupon GetDiscountCoupon(int companyId)
        {
            return MongoDbAccess.Listing<DiscountCoupon>(AutoContractMongoContext)
              .FirstOrDefault(i => i.CompanyId == companyId && !i.SuccessfullyUsed && DateTime.Now <= i.ExpireOn);
        }

        /// <summary>
        /// Obtém um desconto do tipo DiscountCoupon da coleção DiscountCoupons
        /// </summary>
        /// <param name="discountCouponId">Id do desconto a ser buscado</param>
        /// <returns>DiscountCoupon</returns>
        public static DiscountCoupon GetDiscountCoupon(string discountCouponId)
        {
            return MongoDbAccess.Listing<DiscountCoupon>(AutoContractMongoContext)
              .FirstOrDefault(i => i.DiscountCouponId == discountCouponId);
        }
        /// <summary>
        /// Marca o coupon como usado
        /// </summary>
        /// <param name="comp"></param>
        public static void SuccessfullyUsedCoupon(Company comp)
        {
            // Looks up the company's current valid coupon again rather than taking the coupon used
            // for pricing. If it expired in the meantime, nothing is marked.
            var discountCoupon = GetDiscountCoupon(comp.CompanyID);

            if (discountCoupon == null)
                return;

            discountCoupon.SuccessfullyUsed = true;
            MongoDbAccess.UpdateOrInsertObject(AutoContractMongoContext, discountCoupon, discountCoupon.DiscountCouponId);
        }

        #endregion
    }

    public class EmissorContract : IAutoContract
    {
        public EmissorContract()
        {
            AutoContractId = ObjectId.GenerateNewId().ToString();
        }

        [MongoDB.Bson.Serialization.Attributes.BsonId]
        public string AutoContractId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public double OldPrice { get; set; }

        public double Price { get; set; }

        public double CalculatePrice(int userNumber)
        {
            // Linear in user count. Zero users gives a price of 0, and a negative count gives a
            // negative price.
            return userNumber * Price;
        }

        public double CalculatePriceOld(int userNumber)
        {
            return userNumber * OldPrice;
        }
    }

    public class ReportContract : IAutoContract
    {
        public ReportContract()
        {
            AutoContractId = ObjectId.GenerateNewId().ToString();
        }

        [MongoDB.Bson.Serialization.Attributes.BsonId]
        public string AutoContractId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public double OldPrice { get; set; }

        public double Price { get; set; }

        public double MinPrice { get; set; }

        public double PricePerXmlPerRetentionMonth { get; set; }

        public int MaxCofreXmlStorageForAutomaticCalculation { get; set; }

        public double CalculatePrice(int retentionMonth, double nfePrice, int cofreXmlStorage, double? reportIxvetecCustomPriceMoreThanX, bool skipMaxVerification = false)
        {
            // A null custom price compares as false, so only a positive coupon value applies here.
            // That value replaces the whole formula, including the storage limit check and the
            // minimum price.
            if (reportIxvetecCustomPriceMoreThanX > 0)
            {
                return reportIxvetecCustomPriceMoreThanX.Value;
            }


            // Above the stored limit, a price is quoted only through a coupon's custom price,
            // unless the caller passes skipMaxVerification. The exception propagates out of
            // ContractReport before anything is saved or logged.
            if (cofreXmlStorage > MaxCofreXmlStorageForAutomaticCalculation && !skipMaxVerification) //Caso cofrexmlstorage for maior que o permitido, somente com orçamento
            {
                //Entrar em contato com o comercial
                throw new Exception("Por favor, entrar em contato com o comercial para orçamento.");
            }

            // Rounds to whole currency units, with .5 rounded up. Example: 12 months × 10000 XML ×
            // 0.001579 = 189.48, which becomes 189. That is then raised to the floor from
            // SelectMinPrice if it falls below it.
            var calculatedPrice = Math.Round(retentionMonth * cofreXmlStorage * PricePerXmlPerRetentionMonth, MidpointRounding.AwayFromZero); //Fórmula para obtenção do preço
            var minPrice = SelectMinPrice(nfePrice, MinPrice); //verificar se não é menor que o minimo

            return Math.Max(calculatedPrice, minPrice); //retorna o maior dos preços
        }

        public static double SelectMinPrice(double nfePrice, double minPrice)
        {
            // The floor is the larger of half the NF-e price and MinPrice. Example: nfePrice 300
            // gives max(150, 119) = 150; nfePrice 200 gives max(100, 119) = 119.
            return Math.Max((nfePrice / 2), minPrice);
        }
    }

    public class FolhaContract : IAutoContract
    {
        public FolhaContract()
        {
            AutoContractId = ObjectId.GenerateNewId().ToString();
        }

        [MongoDB.Bson.Serialization.Attributes.BsonId]
        public string AutoContractId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ImageUrl { get; set; }

        public double OldPrice { get; set; }

        public double Price { get; set; }
    }
}
