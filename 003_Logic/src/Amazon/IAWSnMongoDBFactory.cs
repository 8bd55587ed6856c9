using AWSHelper.S3;
using Logic.Data;
using MongoDBHelper;

namespace Logic.Amazon
{
    /// <summary>
    /// Class for various AWS configuration
    /// </summary>
    public interface IAWSnMongoDBFactory
    {
        /// <summary>
        /// Current selected customer is always accessed withing this context
        /// </summary>
        Customer CurrentCustomer { get; set; }

        /// <summary>
        /// Third part 
        /// </summary>
        Customer CustThirdpart { get; set; }

        /// <summary>
        /// Gets the default S3 User
        /// </summary>
        S3Files S3Files { get; }

        /// <summary>
        /// Gets the S3 files configuratio for Sped Fiscal
        /// </summary>
        /// <param name="spedCnpj">The CNPJ used to create the S3 Collections</param>
        /// <param name="yearMonth">The year and month used to create the S3 Collections</param>
        /// <returns></returns>
        S3Files S3FilesSped(string spedCnpj, string yearMonth);

        /// <summary>
        /// Gets the S3 Directory
        /// </summary>
        S3Directory S3Directory { get; }

        /// <summary>
        /// Gets the Mongo DB instance
        /// </summary>
        IMongoDBV2 MongoDb { get; }

        /// <summary>
        /// Gets the Mongo DB instance general
        /// </summary>
        IMongoDBV2 MongoDbGeneral { get; }

        /// <summary>
        /// Function inserted for serve to parter panel. The variable takes the cnpj current company to persfill the integration file
        /// </summary>
        string PersonificatedCNPJ { get; set; }

        /// <summary>
        /// Gets the Url String at current env
        /// </summary>
        /// <param name="portMongoDb">The port of Mongo Db Ex.: 27017</param>
        /// <returns></returns>
        string UrlMongoDb(int portMongoDb);
    }
}
