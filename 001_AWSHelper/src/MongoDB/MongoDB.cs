/*
 * Stores electronic fiscal receipt (CFe) and NFe records in MongoDB and reads them back as
 * XmlSimpleDB objects, with one database per client CNPJ. Writes upsert a main CFe document keyed
 * by the receipt key, and keep per-CNPJ index documents whose Data array collects distinct
 * year-month strings. Reads list distinct years or months, page index or CFe documents 300 at a
 * time with a numeric marker, run caller-supplied JSON filters, and count matches. Every public
 * entry point calls CredentialMongoDB first, because all the helpers build their MongoClient from
 * the shared Settings property that it fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Web;

using Amazon.S3;
using Amazon.S3.Model;
using Amazon.SimpleDB;
using Amazon.SimpleDB.Model;
using AWSHelper.SimpleDB;
using AWSHelper;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Attributes;

using global::MongoDB.Driver;
using global::MongoDB.Driver.Builders;
using global::MongoDB.Driver.Linq;

namespace AWSHelper.MongoDB
{
    /// <summary>
    /// Each public operation first rebuilds the connection settings and then opens a fresh
    /// MongoClient for itself; the instance holds no other state.
    /// </summary>
    public class MongoDB
    {
        /// <summary>
        /// Filled by CredentialMongoDB and read by every method that creates a MongoClient. The
        /// index helpers never set it, so they only work after an entry point on the same instance
        /// has called CredentialMongoDB.
        /// </summary>
        private MongoClientSettings Settings { get; set; }

        /// <summary>
        /// Builds SCRAM-SHA-1 credentials checked against the admin database for a single fixed
        /// server and stores them in Settings. It is run again at the start of each public
        /// operation, so any change to the connection takes effect on the next call.
        /// </summary>
        public void CredentialMongoDB()
        {
            //Criando a credential do MongoBD passando database, usuario e senha.
            MongoCredential credential = MongoCredential.CreateScramSha1Credential("admin", "YOUR_MONGODB_USER", "YOUR_MONGODB_PASSWORD");

            //Passando as configurações do servidor.
            var settings = new MongoClientSettings();
            settings.Credentials = new MongoCredential[] { credential };
            settings.Server = new MongoServerAddress("mongodb-0.cloud.example", 27000);

            Settings = settings;
        }

        /// <summary>
        /// Parses the receipt XML and stores it, turning any exception from parsing, connecting or
        /// writing into a false result. On failure status holds the exception message; on success
        /// it is empty.
        /// </summary>
        public bool SaveXml(string xml, string clientCnpj, out string status)
        {
            try
            {
                // The instance created here is only used to call getXmlCFe; the object it returns
                // is the one that gets stored.
                XmlLib.CFe.XmlCFe _XmlCFe = new XmlLib.CFe.XmlCFe();
                _XmlCFe = _XmlCFe.getXmlCFe(xml);

                InsertCFe(_XmlCFe, clientCnpj);
            }
            catch (Exception ex)
            {
                status = ex.Message;
                return false;
            }

            status = string.Empty;
            return true;
        }

        /// <summary>
        /// Writes one CFe into the client's database: first the emitter and recipient index
        /// entries, then an upsert of the main document. Callers need not set up the connection,
        /// because CredentialMongoDB runs first.
        /// </summary>
        public void InsertCFe(XmlLib.CFe.XmlCFe CFe, string clientCnpj)
        {
            CredentialMongoDB();

            // An index entry is written only when that CNPJ is present, so a receipt without a
            // recipient adds nothing to CFeCnpjDestIndex.
            if (!string.IsNullOrEmpty(CFe.CnpjEmit))
            {
                if (!string.IsNullOrEmpty(CFe.EmissionDate.ToString()))
                {
                    InsertCnpjEmitIndexCFe(CFe.CnpjEmit, clientCnpj, CFe.EmissionDate.ToString());
                }
            }

            if (!string.IsNullOrEmpty(CFe.CnpjDest))
            {
                if (!string.IsNullOrEmpty(CFe.EmissionDate.ToString()))
                {
                    InsertCnpjDestIndexCFe(CFe.CnpjDest, clientCnpj, CFe.EmissionDate.ToString());
                }
            }

            // The database name is the client CNPJ, so each client's receipts, indexes and counts
            // are kept apart.
            var server = new MongoClient(Settings);
            var database = server.GetServer();
            var db = database.GetDatabase(clientCnpj);

            var XmlsCFe = db.GetCollection<BsonDocument>("CFe");

            // The update is applied as an upsert on _id = KeyCFe, so saving the same receipt again
            // overwrites these fields instead of adding a second document. UploadDate is the
            // current local time, formatted by the current culture.
            var update =  Update.Set("_id", CFe.KeyCFe)
                .Set("EmissionDate", CFe.EmissionDate)
                .Set("YearEmission", CFe.YearEmission)
                .Set("MonthEmission", CFe.MonthEmission)
                .Set("DayEmission", CFe.DayEmission)
                .Set("UploadDate", DateTime.Now.ToString())
                .Set("CnpjEmit", CFe.CnpjEmit)
                .Set("NumCFe", CFe.NumCFe)
                .Set("NumNFe", CFe.NumNFe)
                .Set("SerieSat", CFe.SerieSat)
                .Set("Value", CFe.Value);

            // The optional fields are set only when non-empty. On an existing document, an empty
            // value therefore leaves the earlier stored name or recipient in place.
            if(!string.IsNullOrEmpty(CFe.CompanyNameEmit))
            {
                update = update.Set("NameEmit", CFe.CompanyNameEmit);
            }

            if (!string.IsNullOrEmpty(CFe.CnpjDest))
            {
                update = update.Set("CnpjDest", CFe.CnpjDest);
            }

            if (!string.IsNullOrEmpty(CFe.CompanyNameDest))
            {
                update = update.Set("NameDest", CFe.CompanyNameDest);
            }

            var query = Query.EQ("_id", CFe.KeyCFe);
            var resault = XmlsCFe.Update(query, update, UpdateFlags.Upsert);

            // The driver's server response is written to the console; nothing is returned to the
            // caller.
            Console.WriteLine(resault.Response);
        }

        /// <summary>
        /// Upserts one document per emitter CNPJ in CFeCnpjEmitIndex. AddToSet adds the year-month
        /// to Data only when it is not already there, so repeated receipts from the same month
        /// leave a single entry.
        /// </summary>
        public void InsertCnpjEmitIndexCFe(string cnpj, string clientCnpj, string date)
        {
            var server = new MongoClient(Settings);
            var database = server.GetServer();
            var db = database.GetDatabase(clientCnpj);

            MongoCollection<BsonDocument> CollectionIndex = db.GetCollection<BsonDocument>("CFeCnpjEmitIndex");

            var update = Update.Set("_id", cnpj).AddToSet("Data", DateFormatMongoDB(date));
            var query = Query.EQ("_id", cnpj);
            var resalt = CollectionIndex.Update(query, update, UpdateFlags.Upsert);
        }

        /// <summary>
        /// Same as the emitter index, but in CFeCnpjDestIndex, keyed by the recipient CNPJ.
        /// </summary>
        public void InsertCnpjDestIndexCFe(string cnpj, string clientCnpj, string date)
        {
            var server = new MongoClient(Settings);
            var database = server.GetServer();
            var db = database.GetDatabase(clientCnpj);

            MongoCollection<BsonDocument> CollectionIndex = db.GetCollection<BsonDocument>("CFeCnpjDestIndex");

            var update = Update.Set("_id", cnpj).AddToSet("Data", DateFormatMongoDB(date));
            var query = Query.EQ("_id", cnpj);
            var resalt = CollectionIndex.Update(query, update, UpdateFlags.Upsert);
        }

        /// <summary>
        /// Converts a date string that starts with four year digits and two month digits into
        /// year-month, with leading zeros removed from the month: a month part of 03 becomes 3, and
        /// 10 stays 10. Input shorter than six characters makes Substring throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private string DateFormatMongoDB(string date)
        {
            string year = date.Substring(0, 4);
            string month = date.Substring(4, 2).TrimStart(new char[] { '0' });

            return year + "-" + month;
        }

        /// <summary>
        /// Indexes the first list item's emitter and recipient under the NFe index collections,
        /// then inserts every item as a new document in NFe. An empty list throws
        /// ArgumentOutOfRangeException at listXmlSimple[0]. Only the first item's CNPJs and date
        /// reach the index.
        /// </summary>
        public void InsertNFeToMongoDB(List<XmlSimpleDB> listXmlSimple, string clientCnpj)
        {
            try
            {
                CredentialMongoDB();
                var server = new MongoClient(Settings);
                var database = server.GetServer();
                var db = database.GetDatabase(clientCnpj);
                var NFes = db.GetCollection<BsonDocument>("NFe");
                // The index entries are written before the batch insert, so if the insert fails
                // they remain.
                InsertCnpjEmitIndexNFe(listXmlSimple[0].CNPJemit, clientCnpj, listXmlSimple[0].DataEmissao);
                InsertCnpjDestIndexNFe(listXmlSimple[0].CNPJdest, clientCnpj, listXmlSimple[0].DataEmissao);

                var update = Update.Set("_id", listXmlSimple[0].InfNFeID)
                                    .Set("EmissionDate", listXmlSimple[0].DataEmissao)
                                    .Set("YearEmission", listXmlSimple[0].AnoEmissao)
                                    .Set("MonthEmission", listXmlSimple[0].MesEmissao)
                                    .Set("DayEmission", listXmlSimple[0].DiaEmissao)
                                    .Set("UploadDate", DateTime.Now.ToString().Substring(0, 10).Replace("/", ""))
                                    .Set("CnpjDest", listXmlSimple[0].CNPJdest)
                                    .Set("CnpjEmit", listXmlSimple[0].CNPJemit)
                                    .Set("NameDest", listXmlSimple[0].RazaoSocialDest)
                                    .Set("NameEmit", listXmlSimple[0].RazaoSocialEmit)
                                    .Set("NumNFe", listXmlSimple[0].NumNFe)
                                    .Set("Value", listXmlSimple[0].ValorNFe);

                var query = Query.EQ("_id", listXmlSimple[0].InfNFeID);
                // InsertBatch adds new documents and does not upsert; items with an existing _id
                // are not merged.
                NFes.InsertBatch<XmlSimpleDB>(listXmlSimple);
            }
            catch(Exception)
            {
                // The exception is rethrown unchanged, so the caller sees it with its original
                // stack trace.
                throw;
            }
        }

        /// <summary>
        /// Same upsert and AddToSet pattern as the CFe emitter index, but in NFeCnpjEmitIndex.
        /// </summary>
        public void InsertCnpjEmitIndexNFe(string cnpj, string clientCnpj, string date)
        {
            var server = new MongoClient(Settings);
            var database = server.GetServer();
            var db = database.GetDatabase(clientCnpj);

            MongoCollection<BsonDocument> CollectionIndex = db.GetCollection<BsonDocument>("NFeCnpjEmitIndex");

            var update = Update.Set("_id", cnpj).AddToSet("Data", DateFormatMongoDB(date));
            var query = Query.EQ("_id", cnpj);
            var resalt = CollectionIndex.Update(query, update, UpdateFlags.Upsert);
        }

        /// <summary>
        /// Counts every document in the NFe collection of the named database, with no filter.
        /// </summary>
        public long CountNFe(string myDb)
        {
            CredentialMongoDB();

            var server = new MongoClient(Settings);
            var database = server.GetServer();
            var db = database.GetDatabase(myDb);

            var NFes = db.GetCollection<BsonDocument>("NFe");

            long count = NFes.Count();

            return count;
        }

        /// <summary>
        /// Same upsert and AddToSet pattern, but in NFeCnpjDestIndex, keyed by the recipient CNPJ.
        /// </summary>
        public void InsertCnpjDestIndexNFe(string cnpj, string clientCnpj, string date)
        {
            var server = new MongoClient(Settings);
            var database = server.GetServer();
            var db = database.GetDatabase(clientCnpj);

            MongoCollection<BsonDocument> CollectionIndex = db.GetCollection<BsonDocument>("NFeCnpjDestIndex");

            var update = Update.Set("_id", cnpj).AddToSet("Data", DateFormatMongoDB(date));
            var query = Query.EQ("_id", cnpj);
            var resalt = CollectionIndex.Update(query, update, UpdateFlags.Upsert);
        }

        /// <summary>
        /// Routes a listing request by AttrName. CNPJemit and CNPJdest page through CNPJ index ids,
        /// AnoEmissao lists distinct emission years, and any other value lists the distinct months
        /// of the given year.
        /// </summary>
        public List<string> ObjectList(string cnpjClient, string year, string month, string cnpjEmit, string cnpjDest, string cnpjSearch, string AttrName, XmlLib.EnumXMLOrderTypes enumTypeXML, bool enableTruncated, string marker, out string nextMarker)
        {
            CredentialMongoDB();

            // The incoming cnpjSearch is always replaced. The emitter CNPJ is used when it is
            // non-empty or when listing by CNPJemit; otherwise the recipient CNPJ is used, which
            // may be empty.
            if (!string.IsNullOrEmpty(cnpjEmit) || AttrName == "CNPJemit") { cnpjSearch = cnpjEmit; }
            else { cnpjSearch = cnpjDest; }

            if (AttrName == "CNPJemit") { return ObjectListCNPJ(cnpjClient, year, month, cnpjSearch, true, enableTruncated, marker, enumTypeXML, out nextMarker); }
            if (AttrName == "CNPJdest") { return ObjectListCNPJ(cnpjClient, year, month, cnpjSearch, false, enableTruncated, marker, enumTypeXML, out nextMarker); }
            if (AttrName == "AnoEmissao") { return ObjectListaDate(cnpjClient, year, month, cnpjSearch, true, enableTruncated, marker, enumTypeXML, out nextMarker); }
            else { return ObjectListaDate(cnpjClient, year, month, cnpjSearch, false, enableTruncated, marker, enumTypeXML, out nextMarker); }
        }

        /// <summary>
        /// Reads distinct YearEmission values, or distinct MonthEmission values within one year,
        /// from the CFe collection and returns them as strings. Only paging-free results are
        /// produced, so nextMarker always comes back empty.
        /// </summary>
        private List<string> ObjectListaDate(string cnpjClient, string year, string month, string cnpjSearch, bool dateYear, bool enableTruncated, string marker, XmlLib.EnumXMLOrderTypes enumTypeXML, out string nextMarker)
        {
            List<string> listDataEmissao = new List<string>();
            string assembleBoxName = "CFe";
            string assembleIndexBoxName = string.Empty;

            // The index collection name is never queried here; it only decides whether the CNPJ
            // filter below compares CnpjDest or CnpjEmit.
            if (enumTypeXML == XmlLib.EnumXMLOrderTypes.CNPJdest || enumTypeXML == XmlLib.EnumXMLOrderTypes.CNPJdestEmissao)
            {
                assembleIndexBoxName = "CFeCnpjDestIndex";
            }
            else
            {
                assembleIndexBoxName = "CFeCnpjEmitIndex";
            }

            if (dateYear)
            {
                MongoCollection<XmlLib.CFe.XmlCFe> CollectionDate = new MongoClient(Settings).GetServer().GetDatabase(cnpjClient).GetCollection<XmlLib.CFe.XmlCFe>(assembleBoxName);

                // With no CNPJ, the years of every receipt in the client database are listed.
                if (string.IsNullOrEmpty(cnpjSearch))
                {
                    foreach (var page in CollectionDate.AsQueryable().Select(e => e.YearEmission).Distinct())
                    {
                        listDataEmissao.Add(page.ToString());
                    }
                }
                else
                {
                    // The recipient-filtered query is built first and replaced by the
                    // emitter-filtered one when the order type is not a recipient type. Only the
                    // query that remains is run, when the foreach enumerates it.
                    IQueryable<int> xmlYears = CollectionDate.AsQueryable().Where(y => y.CnpjDest == cnpjSearch).Select(e => e.YearEmission).Distinct();
                    if (assembleIndexBoxName == "CFeCnpjEmitIndex")
                    {
                        xmlYears = CollectionDate.AsQueryable().Where(y => y.CnpjEmit == cnpjSearch).Select(e => e.YearEmission).Distinct();
                    }
                    foreach (var page in xmlYears)
                    {
                        listDataEmissao.Add(page.ToString());
                    }                    
                }
            }
            else
            {
                MongoCollection<XmlLib.CFe.XmlCFe> CollectionDate = new MongoClient(Settings).GetServer().GetDatabase(cnpjClient).GetCollection<XmlLib.CFe.XmlCFe>(assembleBoxName);

                if (string.IsNullOrEmpty(cnpjSearch))
                {
                    // Month mode restricts to YearEmission equal to the numeric year, so year must
                    // parse as an integer.
                    foreach (var page in CollectionDate.AsQueryable().Where(y => y.YearEmission == Convert.ToInt32(year)).Select(e => e.MonthEmission).Distinct())
                    {
                        listDataEmissao.Add(page.ToString()); ;
                    }
                }
                else
                {
                    IQueryable<int> xmlMonths = CollectionDate.AsQueryable().Where(y => y.YearEmission == Convert.ToInt32(year) && y.CnpjDest == cnpjSearch).Select(e => e.MonthEmission).Distinct();
                    if (assembleIndexBoxName == "CFeCnpjEmitIndex")
                    {
                        xmlMonths = CollectionDate.AsQueryable().Where(y => y.YearEmission == Convert.ToInt32(year) && y.CnpjEmit == cnpjSearch).Select(e => e.MonthEmission).Distinct();
                    }
                    foreach (var page in xmlMonths)
                    {
                        listDataEmissao.Add(page.ToString());
                    }                    
                }                
            }

            nextMarker = string.Empty;

            return listDataEmissao;
        }

        /// <summary>
        /// Returns up to 300 CNPJ ids from the emitter or recipient index collection, chosen by
        /// enumTypeXML, and sets nextMarker when another page may exist. The cnpjEmit flag does not
        /// take part in choosing the collection.
        /// </summary>
        private List<string> ObjectListCNPJ(string cnpjClient, string year, string month, string cnpjSearch, bool cnpjEmit, bool enableTruncated, string marker, XmlLib.EnumXMLOrderTypes enumTypeXML, out string nextMarker)
        {
            List<string> listXmlCFe = new List<string>();
            
            string assembleBoxName = string.Empty;
            string assembleIndexBoxName = string.Empty;
            string searchIndexDate = string.Empty;

            if (enumTypeXML == XmlLib.EnumXMLOrderTypes.CNPJdest || enumTypeXML == XmlLib.EnumXMLOrderTypes.CNPJdestEmissao)
            {
                assembleIndexBoxName = "CFeCnpjDestIndex";
            }
            else
            {
                assembleIndexBoxName = "CFeCnpjEmitIndex";
            }

            MongoCollection<XmlLib.TableIndex> CollectionList = new MongoClient(Settings).GetServer().GetDatabase(cnpjClient).GetCollection<XmlLib.TableIndex>(assembleIndexBoxName);


            // Page size 300. The marker is a page number: the skip is 300 × (marker + 1) − 300, so
            // marker 0 or an empty marker skips 0, and marker 2 skips 600.
            int LimiteMarkSave = 300;
            int BackLimiteMark = 0;
            if (!string.IsNullOrEmpty(marker))
            {
                BackLimiteMark = LimiteMarkSave * (Convert.ToInt32(marker) + 1) - LimiteMarkSave;
            }

            
            // When both year and month are given, only index documents matching year-month are
            // returned. The string matches only if month is given without a leading zero, in the
            // same form DateFormatMongoDB stores.
            if (!string.IsNullOrEmpty(year) && !string.IsNullOrEmpty(month))
            {
                searchIndexDate = year + "-" + month;
                var CNpjIndexQuery = Query<XmlLib.TableIndex>.EQ(e => e.Date, searchIndexDate);

                foreach (var itemRow in CollectionList.Find(CNpjIndexQuery).Skip(BackLimiteMark).Take(LimiteMarkSave))
                {
                    listXmlCFe.Add(itemRow._id);
                }
            }
            else
            {
                foreach (var itemRow in CollectionList.AsQueryable().Skip(BackLimiteMark).Take(LimiteMarkSave).Select(y => y))
                {
                    listXmlCFe.Add(itemRow._id);
                }
            }

            // The count covers the whole index collection, without the date filter. A next marker
            // is issued only when a full page came back and the skip is below that count minus
            // 300. For example, with 1000 documents a skip of 600 gives 600 < 700, so the marker
            // is 3; a skip of 0 gives marker 1.
            var countResault = CollectionList.Count();
            if (listXmlCFe.Count() == LimiteMarkSave && BackLimiteMark < countResault - LimiteMarkSave)
            {
                nextMarker = Convert.ToString((BackLimiteMark / 300) + 1);
            }
            else
            {
                nextMarker = string.Empty;
            }


            return listXmlCFe;
        }

        /// <summary>
        /// Convenience overload: no paging token, and the token it returns is discarded.
        /// </summary>
        public List<XmlSimpleDB> queringDB(string cnpjClient, string cnpjDest, string cnpjEmit, string month, string year, out bool truncated, bool MoreResults, XmlLib.EnumXMLOrderTypes xmlOrder)
        {
            string nullValue = string.Empty;
            return queringDB(cnpjClient, cnpjDest, cnpjEmit, month, year, out truncated, MoreResults, xmlOrder, string.Empty, out nullValue);
        }

        /// <summary>
        /// Convenience overload without a raw query, so the year, month and CNPJ filters are used.
        /// </summary>
        public List<XmlSimpleDB> queringDB(string cnpjClient, string cnpjDest, string cnpjEmit, string month, string year, out bool truncated, bool MoreResults, XmlLib.EnumXMLOrderTypes xmlOrder, string nextToken, out string nextTokenReturn)
        {
            return queringDB(cnpjClient, cnpjDest, cnpjEmit, month, year, out truncated, MoreResults, xmlOrder, nextToken, out nextTokenReturn, false, string.Empty);
        }

        /// <summary>
        /// Returns a page of up to 300 CFe documents as XmlSimpleDB. Without a raw query, the
        /// documents are filtered by year, month and CNPJ according to xmlOrder. With a non-empty
        /// querySearch, that JSON text is run directly as a MongoDB filter. The truncated flag
        /// always comes back false.
        /// </summary>
        public List<XmlSimpleDB> queringDB(string cnpjClient, string cnpjDest, string cnpjEmit, string month, string year, out bool truncated, bool MoreResults, XmlLib.EnumXMLOrderTypes xmlOrder, string nextToken, out string nextTokenReturn, bool IsQuerySearch, string querySearch)
        {
            CredentialMongoDB();
            nextTokenReturn = string.Empty;

            truncated = false;
            List<XmlSimpleDB> CFeTosave = new List<XmlSimpleDB>();

            string CollectionName = "CFe";
            // Both values are converted up front, so a non-numeric or empty year or month throws
            // FormatException before any query runs, even when a raw query is supplied.
            int yearSelect = Convert.ToInt32(year);
            int monthSelect = Convert.ToInt32(month);
            // A non-empty querySearch switches to the raw-query path no matter what IsQuerySearch
            // was passed.
            if (!string.IsNullOrEmpty(querySearch))
            {
                IsQuerySearch = true;
            }

            MongoCollection<XmlLib.CFe.XmlCFe> _XmlCFe = new MongoClient(Settings).GetServer().GetDatabase(cnpjClient).GetCollection<XmlLib.CFe.XmlCFe>(CollectionName);
            
            int LimiteMarkSave = 300;
            int BackLimiteMark = 0;
            // The token is a page counter: a skip of 0 returns token 0, and token 0 here skips
            // 300, token 1 skips 600, and so on.
            if (!string.IsNullOrEmpty(nextToken))
            {
                BackLimiteMark = LimiteMarkSave * (Convert.ToInt32(nextToken) + 1);
            }

            if (!IsQuerySearch)
            {

                if (xmlOrder == XmlLib.EnumXMLOrderTypes.CNPJdest)
                {
                    foreach (var _Xml in _XmlCFe.AsQueryable().Where(y 
                        => y.YearEmission == Convert.ToInt32(year) 
                        && y.MonthEmission == Convert.ToInt32(month) 
                        && y.CnpjDest == cnpjDest).Skip(BackLimiteMark).Take(LimiteMarkSave))
                    {
                        CFeTosave.Add(CfeAdd(_Xml, cnpjClient));
                    }
                }
                else if (xmlOrder == XmlLib.EnumXMLOrderTypes.CNPJemit)
                {
                    foreach (var _Xml in _XmlCFe.AsQueryable().Where(y 
                        => y.YearEmission == yearSelect 
                        && y.MonthEmission == monthSelect 
                        && y.CnpjEmit == cnpjEmit).Skip(BackLimiteMark).Take(LimiteMarkSave))
                    {
                        CFeTosave.Add(CfeAdd(_Xml, cnpjClient));
                    }
                }
                else if (xmlOrder == XmlLib.EnumXMLOrderTypes.CNPJemitEmissao)
                {
                    foreach (var _Xml in _XmlCFe.AsQueryable().Where(y 
                        => y.CnpjEmit == cnpjEmit 
                        && y.YearEmission == Convert.ToInt32(year) 
                        && y.MonthEmission == Convert.ToInt32(month)).Skip(BackLimiteMark).Take(LimiteMarkSave))
                    {
                        CFeTosave.Add(CfeAdd(_Xml, cnpjClient));
                    }
                }
                else if (xmlOrder == XmlLib.EnumXMLOrderTypes.CNPJdestEmissao)
                {
                    foreach (var _Xml in _XmlCFe.AsQueryable().Where(y 
                        => y.CnpjDest == cnpjDest 
                        && y.YearEmission == Convert.ToInt32(year) 
                        && y.MonthEmission == Convert.ToInt32(month)).Skip(BackLimiteMark).Take(LimiteMarkSave))
                    {
                        CFeTosave.Add(CfeAdd(_Xml, cnpjClient));
                    }
                }
                else
                {
                    // Order types other than the four CNPJ types filter only by year, so month and
                    // both CNPJs are ignored.
                    foreach (var _Xml in _XmlCFe.AsQueryable().Where(y => y.YearEmission == Convert.ToInt32(year)).Skip(BackLimiteMark).Take(LimiteMarkSave))
                    {
                        CFeTosave.Add(CfeAdd(_Xml, cnpjClient));
                    }
                }

                // The count is of the whole CFe collection, not of the filtered result. A token is
                // returned only when a full page of 300 came back and the skip is below that count
                // minus 300.
                var countResault = _XmlCFe.Count();
                if (CFeTosave.Count() == LimiteMarkSave && BackLimiteMark < countResault - LimiteMarkSave)
                {
                    nextTokenReturn = Convert.ToString(BackLimiteMark / 300);
                    
                }
                else
                {
                    nextToken = string.Empty;
                }
            }
            else
            {
                // querySearch is parsed as BSON/JSON text, so text that is not valid JSON throws a
                // parse exception. Every document matching the filter is converted.
                QueryDocument q = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(querySearch));
                foreach (var _Xml in _XmlCFe.FindAs(typeof(XmlLib.CFe.XmlCFe), q))
                {
                    CFeTosave.Add(CfeAdd((XmlLib.CFe.XmlCFe)_Xml, cnpjClient));
                }

                var countResault = _XmlCFe.Count();
                if (CFeTosave.Count() == LimiteMarkSave && BackLimiteMark < countResault - LimiteMarkSave)
                {
                    nextTokenReturn = Convert.ToString((BackLimiteMark / 300) + 1);
                }
                else
                {
                    nextToken = string.Empty;
                }
            }
            


            return CFeTosave;
        }

        /// <summary>
        /// Maps a search field name from the XmlSimpleDB vocabulary to the stored CFe field after
        /// removing spaces. RazaoSocial and NomeFantasia names both map to the same NameEmit or
        /// NameDest field. An unknown name is returned unchanged apart from the removed spaces.
        /// </summary>
        private string CampoPesquisa(string pesquisaCampo)
        {
            pesquisaCampo = pesquisaCampo.Replace(" ", "");

            if (pesquisaCampo == "CNPJemit") pesquisaCampo = "CnpjEmit";
            else if (pesquisaCampo == "CNPJdest") pesquisaCampo = "CnpjDest";
            else if (pesquisaCampo == "NumNFe") pesquisaCampo = "NumCFe";
            else if (pesquisaCampo == "InfNFeID") pesquisaCampo = "_id";
            else if (pesquisaCampo == "RazaoSocialEmit") pesquisaCampo = "NameEmit";
            else if (pesquisaCampo == "RazaoSocialDest") pesquisaCampo = "NameDest";
            else if (pesquisaCampo == "NomeFantasiaEmit") pesquisaCampo = "NameEmit";
            else if (pesquisaCampo == "NomeFantasiaDest") pesquisaCampo = "NameDest";
            else if (pesquisaCampo == "DiaEmissao") pesquisaCampo = "DayEmission";
            else if (pesquisaCampo == "MesEmissao") pesquisaCampo = "MonthEmission";
            else if (pesquisaCampo == "AnoEmissao") pesquisaCampo = "YearEmission";

            return pesquisaCampo;
        }


        /// <summary>
        /// Copies a stored CFe into the shared XmlSimpleDB shape, turning numbers and dates into
        /// strings and tagging the result as CFe. NumCFe goes into NumNFe, and the company names go
        /// into the NomeFantasia fields.
        /// </summary>
        public XmlSimpleDB CfeAdd(XmlLib.CFe.XmlCFe cfe, string clientCnpj)
        {
            XmlSimpleDB xml = new XmlSimpleDB();

            xml.AnoEmissao = Convert.ToString(cfe.YearEmission);
            xml.CNPJemit = cfe.CnpjEmit;
            xml.DataEmissao = Convert.ToString(cfe.EmissionDate);
            xml.DiaEmissao = Convert.ToString(cfe.DayEmission);
            xml.MesEmissao = Convert.ToString(cfe.MonthEmission);
            xml.InfNFeID = cfe._id;
            xml.NumNFe = Convert.ToString(cfe.NumCFe);
            xml.UploadDate = Convert.ToString(cfe.UploadDate);
            xml.ValorNFe = Convert.ToString(cfe.Value);
            xml.XmlType = XmlLib.EnumXmlType.CFe;
            xml.ClientCNPJ = clientCnpj;

            // Recipient CNPJ and company names are copied only when non-empty; otherwise they keep
            // whatever a new XmlSimpleDB holds.
            if (!string.IsNullOrEmpty(cfe.CnpjDest))
            {
                xml.CNPJdest = cfe.CnpjDest;
            }

            if (!string.IsNullOrEmpty(cfe.CompanyNameDest))
            {
                xml.NomeFantasiaDest = cfe.CompanyNameDest;
            }

            if (!string.IsNullOrEmpty(cfe.CompanyNameEmit))
            {
                xml.NomeFantasiaEmit = cfe.CompanyNameEmit;
            }


            return xml;
        }



        /// <summary>
        /// Looks up one CFe by its key in the client's database. When the key is not found, an
        /// empty XmlSimpleDB is returned instead of null, so callers must check its fields to tell
        /// that case apart.
        /// </summary>
        public XmlSimpleDB queringMongoDBForDownload(string xmlKey, string ClientDomain)
        {

            string CollectionName = "CFe";
            CredentialMongoDB();
            var MongoCollectionXml = new MongoClient(Settings).GetServer().GetDatabase(ClientDomain).GetCollection<XmlLib.CFe.XmlCFe>(CollectionName);
            var MongoCollectionQuery = MongoCollectionXml.AsQueryable().Where(y => y._id == xmlKey);

            XmlSimpleDB newItemxml = new XmlSimpleDB();
            foreach (var itemCFe in MongoCollectionQuery)
            {
                newItemxml = CfeAdd(itemCFe, ClientDomain);
            }

            return newItemxml;
        }

        /// <summary>
        /// Converts every CFe matching the year, month and CNPJ filter built by selectExpression,
        /// with no paging, and always reports truncated as false.
        /// </summary>
        private System.Collections.Generic.IEnumerable<XmlSimpleDB> queringDBForDownload(string cnpjClient, string cnpjDest, string cnpjEmit, string month, string year, out bool truncated, bool MoreResults)
        {
            CredentialMongoDB();
            string CollectionName = "CFe";

            MongoCollection<XmlLib.CFe.XmlCFe> _XmlCFe = new MongoClient(Settings).GetServer().GetDatabase(cnpjClient).GetCollection<XmlLib.CFe.XmlCFe>(CollectionName);
            truncated = false;
            List<XmlSimpleDB> CFeTosave = new List<XmlSimpleDB>();


            Amazon.SimpleDB.Model.SelectRequest selectRquest = new Amazon.SimpleDB.Model.SelectRequest();

            QueryDocument q = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(new StringBuilder(selectExpression(year, month, cnpjEmit, cnpjDest, "AnoEmissao, ClientCNPJ, CNPJdest, CNPJemit, DataEmissao, DiaEmissao, InfCTeID, InfNFeID, MesEmissao", true, 1000)).ToString()));
            foreach (XmlLib.CFe.XmlCFe _Xml in _XmlCFe.Find(q))
            {
                CFeTosave.Add(CfeAdd(_Xml, cnpjClient));
            }


            long countResault = _XmlCFe.Count();



            return CFeTosave;
        }

        /// <summary>
        /// Builds a JSON filter containing only the criteria that were given. Year and month are
        /// written as integers, and CNPJs as escaped JSON strings. The Length &gt; 1 test means
        /// something already follows the opening brace, so a comma is needed. With only month 3 the
        /// result is {"MonthEmission":3}, and with nothing given it is {}.
        /// </summary>
        private string selectExpression(string year, string month, string cnpjEmit, string cnpjDest, string AttrName, bool limitActived, int limit)
        {

            

            string expressionSelect = "{";

            if (!string.IsNullOrEmpty(year)) { expressionSelect += "\"YearEmission\":" + Convert.ToInt32(year) + ""; }
            if (!string.IsNullOrEmpty(month))
            {
                if (expressionSelect.Length > "1".Length) { expressionSelect += ","; };
                expressionSelect += string.Format("\"MonthEmission\":" + Convert.ToInt32(month) + "");
            }
            if (!string.IsNullOrEmpty(cnpjEmit))
            {
                if (expressionSelect.Length > "1".Length) { expressionSelect += ","; };
                // BsonString.ToJson quotes and escapes the CNPJ, so quotes or backslashes inside
                // it do not end the string early.
                expressionSelect += "\"CnpjEmit\":" + new BsonString(cnpjEmit).ToJson();
            }
            if (!string.IsNullOrEmpty(cnpjDest))
            {
                if (expressionSelect.Length > "1".Length) { expressionSelect += ","; };
                expressionSelect += "\"CnpjDest\":" + new BsonString(cnpjDest).ToJson();
            }

            expressionSelect += "}";
            return expressionSelect;
        }

       

        /// <summary>
        /// Counts CFe documents that match the filter from MongoDbXmlsQuery. The long count is
        /// converted to int, which throws OverflowException above int.MaxValue.
        /// </summary>
        public int CountXmlsCfes(string cnpjClient, string CurrentYear, string CurrentMonth, string CurrentCnpjEmit, string CurrentCnpjDest)
        {
            CredentialMongoDB();
            MongoDatabase db = new MongoClient(Settings).GetServer().GetDatabase(cnpjClient);
            string CollectionName = "CFe";
            
            QueryDocument q = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(MongoDbXmlsQuery(CurrentYear, CurrentMonth, CurrentCnpjEmit, CurrentCnpjDest)));
            return Convert.ToInt32(db.GetCollection<XmlLib.CFe.XmlCFe>(CollectionName).Count(q));
        }

        /// <summary>
        /// Builds a shell-style filter with unquoted keys and $eq for each non-empty criterion,
        /// each followed by a comma. The final comma is then removed. For month 3 and emitter x the
        /// result is {MonthEmission : {$eq : 3},CnpjEmit : {$eq : "x"}}, and with no criteria it is
        /// {}.
        /// </summary>
        public string MongoDbXmlsQuery(string CurrentYear, string CurrentMonth, string CurrentCnpjEmit, string CurrentCnpjDest)
        {
            var queryString = "{";

            if (!string.IsNullOrEmpty(CurrentYear))
            {
                queryString = queryString + ("YearEmission : {$eq : " + Convert.ToInt32(CurrentYear) + "},");
            }
            if (!string.IsNullOrEmpty(CurrentMonth))
            {
                var CurrentMonthInt = Convert.ToInt32(CurrentMonth);
                queryString = queryString + ("MonthEmission : {$eq : " + CurrentMonthInt + "},");
            }
            if (!string.IsNullOrEmpty(CurrentCnpjEmit))
            {
                queryString = queryString + ("CnpjEmit : {$eq : " + new BsonString(CurrentCnpjEmit).ToJson() + "},");
            }
            if (!string.IsNullOrEmpty(CurrentCnpjDest))
            {
                queryString = queryString + ("CnpjDest : {$eq : " + new BsonString(CurrentCnpjDest).ToJson() + "},");

            }
            
            // Removing the trailing comma keeps the text parseable; without it,
            // BsonSerializer.Deserialize would fail in CountXmlsCfes.
            if (queryString.EndsWith(",")) { queryString = queryString.Remove(queryString.Length - 1); }
            queryString += "}";

            return queryString;
        }

        /// <summary>
        /// Converts between month numbers and Portuguese month names. Forward mode accepts a month
        /// with or without a leading zero (01 or 1); reverse mode always returns two digits. Any
        /// unmatched input, in either mode, returns an empty string.
        /// </summary>
        public string MonthsFormatName(string month, bool reverse)
        {
            if (!reverse)
            {
                if (month == "01" || month == "1")
                    return "Janeiro";
                else if (month == "02" || month == "2")
                    return "Fevereiro";
                else if (month == "03" || month == "3")
                    return "Março";
                else if (month == "04" || month == "4")
                    return "Abril";
                else if (month == "05" || month == "5")
                    return "Maio";
                else if (month == "06" || month == "6")
                    return "Junho";
                else if (month == "07" || month == "7")
                    return "Julho";
                else if (month == "08" || month == "8")
                    return "Agosto";
                else if (month == "09" || month == "9")
                    return "Setembro";
                else if (month == "10" || month == "10")
                    return "Outubro";
                else if (month == "11" || month == "11")
                    return "Novembro";
                else if (month == "12" || month == "12")
                    return "Dezembro";
            }
            else
            {
                if (month == "Janeiro")
                    return "01";
                else if (month == "Fevereiro")
                    return "02";
                else if (month == "Março")
                    return "03";
                else if (month == "Abril")
                    return "04";
                else if (month == "Maio")
                    return "05";
                else if (month == "Junho")
                    return "06";
                else if (month == "Julho")
                    return "07";
                else if (month == "Agosto")
                    return "08";
                else if (month == "Setembro")
                    return "09";
                else if (month == "Outubro")
                    return "10";
                else if (month == "Novembro")
                    return "11";
                else if (month == "Dezembro")
                    return "12";
            }

            // Reached only when no month matched in the chosen direction.
            return "";
        }
    }
}
