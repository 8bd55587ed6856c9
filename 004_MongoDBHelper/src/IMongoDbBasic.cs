/*
 * Declares the base contract for listing, querying and path-building over stored XML documents,
 * which IMongoDBV2 extends. Listing members and the paged QueringDbAll overloads take a marker or
 * nextToken and return the next one through an out parameter. The cursor-returning members instead
 * hand back the driver's lazy MongoCursor, whose query runs only when the caller enumerates it.
 */
using System;
using System.Collections.Generic;
using MongoDB.Driver;
using XmlLib;
using XmlLib.NFe;
using XmlLib.CTe;
using XmlLib.NFSe;

namespace MongoDBHelper
{
	public interface IMongoDbBasic
	{
		#region ObjectList Methods

		/// <summary>
		/// ObjectCTeList differs only by adding cnpjRem and cnpjTom. In both members, nextMarker is
		/// always an out value, whatever enableTruncated holds.
		/// </summary>
		List<string> ObjectList(string cnpjClient, string year, string month, string cnpjEmit, string cnpjDest, string cnpjSearch, string AttrName, EnumXMLOrderTypes enumTypeXML, EnumXmlType typeXml, bool enableTruncated, string marker, out string nextMarker);
		List<string> ObjectCTeList(string cnpjClient, string year, string month, string cnpjEmit, string cnpjDest, string cnpjRem, string cnpjTom, string cnpjSearch, string attrName, EnumXMLOrderTypes enumTypeXML, EnumXmlType typeXml, bool enableTruncated, string marker, out string nextMarker);

		#endregion

		#region Format [Method]

		string MonthsFormatName(string month, bool reverse);

		#endregion

		#region QueryMongo [Method]

		List<T> QueringDbAll<T>(string cnpjClient, string cnpjDest, string cnpjEmit, string month, string year, out bool truncated, bool MoreResults, EnumXMLOrderTypes xmlOrder, EnumXmlType typeXml, string nextToken, out string nextTokenReturn);
		/// <summary>
		/// Same as the overload above, plus IsQuerySearch and a raw querySearch string, so callers
		/// pick the form by the argument count.
		/// </summary>
		List<T> QueringDbAll<T>(string cnpjClient, string cnpjDest, string cnpjEmit, string month, string year, out bool truncated, bool MoreResults, EnumXMLOrderTypes xmlOrder, EnumXmlType typeXml, string nextToken, out string nextTokenReturn, bool IsQuerySearch, string querySearch);
		
		/// <summary>
		/// Pages by skip and take instead of a token and takes a prebuilt IMongoQuery, such as one
		/// from the MongoDB.Driver.Builders helpers.
		/// </summary>
		MongoDB.Driver.MongoCursor<T> QueringDbAll<T>(string cnpjClient, EnumXmlType typeXml, int skip, int take, IMongoQuery querySearch);

		List<T> QueringDbAllCTe<T>(string cnpjClient, string cnpjDest, string cnpjEmit, string cnpjRem, string cnpjTom, string month, string year, out bool truncated, bool moreResults, EnumXMLOrderTypes xmlOrder, EnumXmlType typeXml, string nextToken, out string nextTokenReturn);

		/// <summary>
		/// Both index checks are scoped by client CNPJ; the upload-date one also depends on the
		/// document type.
		/// </summary>
		void CheckAndCreateUploadDateIndex(string cnpjClient, EnumXmlType typeXml);
		void CheckAndCreateXmlDownloadCountDateIndex(string cnpjClient);

		MongoDB.Driver.MongoCursor<T> QueryDbAllXmlToElastic<T>(string cnpjClient, EnumXmlType typeXml, DateTime querySearch);


		#endregion

		#region GET XmlS3Path [Method]

		/// <summary>
		/// Returns nothing directly; the paths dictionary and the truncated flag come back only
		/// through out parameters. It takes two separate order enums.
		/// </summary>
		void MountingTheMongoDBPath(string cnpjClient, out Dictionary<string, string> pathsOfS3, string currentCNPJdest, string currentCNPJemit, string currentMonth, string currentYear, string currentSelectIndex, out bool truncatedXML, EnumXMLOrderTypes enumXMLorder, EnumXMLOrderTypes enumXMLDownloadOrder, EnumXmlType typeXml, bool saveNulNf);
		/// <summary>
		/// Overloads by parameter list the string-returning XmlFormatingS3Path in IMongoDBV2.
		/// isNumNfe and numNfe are optional, so callers may omit them.
		/// </summary>
		Dictionary<string, string> XmlFormatingS3Path(string cnpjClient, string day, string month, string year, string cnpjDest, string cnpjEmit, string xmlKey, EnumXMLOrderTypes xmlOrder, EnumXmlType xmlType, bool isNumNfe = false, string numNfe = "");

		#endregion
	}
}
