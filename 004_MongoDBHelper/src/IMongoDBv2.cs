/*
 * Declares the contract for a MongoDB-backed store of NFe, CTe and NFSe XML documents. It extends
 * IMongoDbBasic, so any implementer must also supply the listing, querying and path-building
 * members declared there. The members cover saving, validating and tagging XML, building storage
 * paths from client and party CNPJs and emission dates, and counting and paging queries. They also
 * cover listing number gaps, tracking download counts, and generic storage keyed by branch and
 * bill ids. Paged members return a truncated flag and an outgoing token through out parameters, so
 * one call yields both the results and the continuation state.
 */
using MongoDB.Driver.Builders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using MongoDB.Bson;
using AWSHelper.SimpleDB;
using XmlLib;
using MongoDB.Driver;
using XmlLib.CTe;
using XmlLib.NFe;
using XmlLib.Fazenda.Manifestation;
using XmlLib.NFSe;

namespace MongoDBHelper
{
	public interface IMongoDBV2 : IMongoDbBasic
	{
		#region Download Xml Using MongoDB
		/// <summary>
		/// Settable on the instance, while ListXmlDownloadSearchSupport and
		/// ListXmlUploadSearchSupport take a urlMongoDb argument on each call instead.
		/// </summary>
		string UrlMongoDb { get; set; }
		/// <summary>
		/// Takes four party CNPJs, the same emitter, recipient, sender and taker set that the
		/// CTe-specific members below add to the plain emitter and recipient pair.
		/// </summary>
		bool XmlIsAllow(string cnpjEmit, string cnpjDest, string cnpjRem, string cnpjTom);
		bool UpsertXml<T>(T xmlMongo, string clientCnpj, EnumXmlType XmlType);
		/// <summary>
		/// Only a getter is declared, so callers cannot assign the array; RestrictsCnpjs is the
		/// settable string form.
		/// </summary>
		string[] RestrictCnpjArray { get; }
		string RestrictsCnpjs { get; set; }
		/// <summary>
		/// Both report queries take nextToken in and return truncated and nextTokenReturn as out
		/// values; this one adds a cnpj argument, and the next one adds buyers and quantity flags
		/// instead.
		/// </summary>
		List<CompanyToReport> CompanyReportQueryCompareMongoDB(string cnpjClient, string querySearch, out bool truncated, string nextToken, out string nextTokenReturn, string cnpj);
		List<CompanyToReport> CompanyReportQueryMongoDB(string cnpjClient, string querySearch, out bool truncated, string nextToken, out string nextTokenReturn, bool buyers, bool quantity);
		string ConvertEventName(string events);
		/// <summary>
		/// Counting comes in two shapes: emitter and recipient only, or the CTe form that adds
		/// sender and taker. Both are narrowed by year, month and a domainCount string.
		/// </summary>
		int CountXmlsMongo(string cnpjClient, string currentYear, string currentMonth, string currentCnpjEmit, string currentCnpjDest, string domainCount);
		int CountXmlsCTeMongo(string cnpjClient, string CurrentYear, string CurrentMonth, string CurrentCnpjEmit, string CurrentCnpjDest, string CurrentCnpjRem, string CurrentCnpjTom, string domainCount);
		string EventsNamePortugues(EnumTypeOfManifestation typeEvent);
		TableIndex FormatTableIndex(string cnpj, string data, int type);
		IXmlMongoDB GetXml(string xml, out string status, out EnumXmlType newXmlType);
		string MongoDbXmlsQuery(string currentYear, string currentMonth, string currentCnpjEmit, string currentCnpjDest, string currentCnpjRem, string currentCnpjTom);
		T QueringMongoDBForDownload<T>(string xmlKey, string cnpjClient, EnumXmlType xmlType);
		bool SaveXMLEvent(IXmlMongoDB XmlMongoDB, out string status);
		string XmlFormatingS3Path(string xmlKey, string cnpjClient, EnumXmlType xmlType);
		/// <summary>
		/// Returns rows as string arrays for the day range dayFrom to dayTo inside the given month
		/// and year, and sets truncated through an out parameter.
		/// </summary>
		List<string[]> XmlFormatingS3PathConcurrentDic(string cnpjClient, string cnpjDest, string cnpjEmit, string month, string year, int dayFrom, int dayTo, out bool truncated, bool MoreResults, EnumXMLOrderTypes xmlOrder, EnumXmlType XmlType, bool downloadEvents, bool downloadXmlNumber);
		List<string[]> XmlCTeFormatingS3PathConcurrentDic(string cnpjClient, string cnpjDest, string cnpjEmit, string cnpjRem, string cnpjTom, string month, string year, int dayFrom, int dayTo, out bool truncated, bool MoreResults, EnumXMLOrderTypes xmlOrder, EnumXmlType XmlType, bool downloadEvents, bool downloadXmlNumber);
		string XmlS3Path(string clientCnpj, string cnpjEmit, string cnpjDest, int yearEmission, int monthEmission, int dayEmission, string xmlKey, EnumXmlType typeXml);
		string XmlS3PathEvents(IXmlMongoDB xmlDB, string events);
		string XmlS3PathSingleEvent(string eventKey, string clientCnpj);
		string XmlWhereToSave(string clientCnpj, string cnpjEmit, string cnpjDest, int yearEmission, int monthEmission, int dayEmission, string fileName, EnumXmlType typeXml, EnumXMLOrderTypes enumOrder);
		string XmlWhereCTeToSave(string clientCnpj, string CNPJemit, string CNPJdest, string CNPJrem, string CNPJtom, int yearEmission, int monthEmission, int dayEmission, string xmlKey, EnumXmlType typeXml, EnumXMLOrderTypes enumOrder);
		string XmlWhereToSaveEvents(IXmlMongoDB xmlDB, string events, EnumXMLOrderTypes xmlOrder);
		int CountInPeriod(string clientCnpj, DateTime initialDate, DateTime finalDate);
		int CountAll(string clientCnpj);
		/// <summary>
		/// The four Missing members share one shape: a sequence of ints for one emitter over a date
		/// range, plus a total and a status message as out parameters.
		/// </summary>
		IEnumerable<int> MissingNFes(string cnpjClient, DateTime iniDt, DateTime finalDt, string cnpjEmit, out int totalNfes, out string status);
		IEnumerable<int> MissingNFCes(string cnpjClient, DateTime iniDt, DateTime finalDt, string cnpjEmit, out int totalNfes, out string status);
		IEnumerable<int> MissingCFes(string cnpjClient, DateTime iniDt, DateTime finalDt, string cnpjEmit, out int totalNfes, out string status);
		IEnumerable<int> MissingNfse(string cnpjClient, DateTime iniDt, DateTime finalDt, string cnpjEmit, out int totalNfes, out string status);
		string SelectEvent(string clientCNPJ, string xmlKey);
		bool UpdateStatusObsSolvobex(string clientCnpj, string xmlKey, string user, EnumStatusSolvobex statusSolvobex, string obsSolvobex, out string status);
		/// <summary>
		/// Reports through out parameters rather than exceptions: a status text, the parsed
		/// IXmlMongoDB and the detected EnumXmlType, which may differ from the type a caller
		/// expected.
		/// </summary>
		bool IsXmlValid(string xml, out string status, out IXmlMongoDB xmlMongo, out EnumXmlType newXmlType);
		void ClearMongoInstances();
		IQueryable<NFe> FindMissingS3Keys(string clientCnpj, DateTime minUploadDate, string cnpjDest, string cnpjEmit);
		IQueryable<NFe> FindMissingS3KeysNFCe(string clientCnpj, DateTime minUploadDate, string cnpjDest, string cnpjEmit);
		void CountingNFeDownloadMongoDb(string cnpjClient, string certCnpj, string xmlKey, int countAttempts, int isFromFazendaSp, int customerId);
		/// <summary>
		/// The three listing members chain by type: this overload yields a DateTime, the next
		/// accepts a DateTime and yields a string, and ListMoreDownloadCount accepts that string.
		/// </summary>
		IEnumerable<XmlDownloadCount> ListXmlDownloadCount(string cnpjClient, int customerId, out DateTime lastIndex);
		IEnumerable<XmlDownloadCount> ListXmlDownloadCount(string cnpjClient, int customerId, DateTime limitSkip, out string lastIndex);
		IEnumerable<XmlDownloadCount> ListMoreDownloadCount(string cnpjClient, int customerId, string limitSkip, out int firstId);
		List<XmlDownloadCount> ListXmlDownloadSearchSupport(string cnpjClient, string key, int idCustomer, string urlMongoDb);
		List<NFe> ListXmlUploadSearchSupport(string cnpjClient, string key, string urlMongoDb);
		#endregion

		#region UpsertsFromSaasProFab
		/// <summary>
		/// Records are addressed by branchId and billId; RemoveCollection uses branchId alone.
		/// </summary>
		void UpsertFromVindi<T>(T bill, int branchId, int billId);
		void RemoveCollection<T>(T collectionType, int branchId);
		/// <summary>
		/// T appears in no parameter here, nor in GetFromVindiById or AllFromVindi, so callers must
		/// state the type argument explicitly because it cannot be inferred.
		/// </summary>
		void DeleteFromVindi<T>(int branchId, int billId);
		T GetFromVindiById<T>(int branchId, int billId);
		IQueryable<T> AllFromVindi<T>(int branchId);
		#endregion

		#region Services Methods [Methods]
		/// <summary>
		/// collectionName is optional and defaults to null when omitted.
		/// </summary>
		IQueryable<T> AsQueryable<T>(string dataBaseName, EnumXmlType xmlType, string collectionName = null);
		#endregion

		/// <summary>
		/// Shares its parameter list with RemoveTagsInXml, so both take the same document, client,
		/// type and key.
		/// </summary>
		bool UpsertXmlTags(IXmlMongoDB xmlMongo, string clientCnpj, EnumXmlType typeXml, string key);
		bool RemoveTagsInXml(IXmlMongoDB xmlMongo, string clientCnpj, EnumXmlType typeXml, string key);
	}
}
