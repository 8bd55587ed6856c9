using Logic.Amazon;
using MongoDBHelper;

namespace Logic.EldeRen.MongoDB
{
    /// <summary>
    /// Responsável pela criação de uma instância mongodb por empresa
    /// </summary>
    public class MongoDbContextFolha
    {
        #region Property

        public MongoDbContext IndividualContext { get; set; }

        #endregion Property

        #region MongoDb Context

        private static MongoDbContext _generalContext;

        /// <summary>
        /// Criando um banco específico do cliente
        /// </summary>
        /// <param name="company"></param>
        public MongoDbContextFolha(Logic.Data.Company company)
        {
            // The database URL is resolved from the company's MongoDB port through the IoC
            // container.
            var replicaUrl = Infrastructure.IoC.Resolve<IAWSnMongoDBFactory>().UrlMongoDb(company.PortMongoDB);
            // Each client gets its own database context keyed by CNPJorCPF.
            IndividualContext = MongoDbContext.MongoDbContextIndividualFactory(company.CNPJorCPF, replicaUrl);
        }

        #endregion MongoDb Context
    }
}
