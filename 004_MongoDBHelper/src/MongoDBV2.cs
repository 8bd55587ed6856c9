/*
 * Keeps fiscal XML metadata (NFe, NFCe, CTe, CFe, NFSe, NFeInutilizada records and their events)
 * in MongoDB, with one database per client CNPJ and one collection per document type. It turns
 * stored records into S3 keys and local save paths for downloading the files. GetXml detects the
 * type of XML text and parses it into an IXmlMongoDB; UpsertXml stores such an object together
 * with per-CNPJ index entries, and events are appended to the Events array of their parent
 * document. The listing, paging, counting and gap-finding methods read those collections and the
 * index collections back, and many reads and writes consult RestrictsCnpjs, either in memory
 * (XmlIsAllow, CNPJAllowed) or as an added filter (QueryRestrictsCNPJs). A last group keeps bill
 * objects in a separate fixed database.
 */
using Amazon.SimpleDB;
using Amazon.SimpleDB.Model;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using MongoDB.Driver.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Globalization;
using XmlLib;
using XmlLib.CFe;
using XmlLib.CTe;
using XmlLib.Fazenda.Manifestation;
using XmlLib.NFe;
using XmlLib.NFSe;
using System.Text;

namespace MongoDBHelper
{
    /// <summary>
    /// The connection and paging members used throughout (MongoDbServer, MongoDbServerForCount,
    /// Limit, LimitSkip, LimitXmlDownloadCount, UrlMongoDb) are not declared here and come from
    /// MongoDbClientV2. Several methods assign Limit, LimitSkip or UrlMongoDb on the instance, so a
    /// value set by one call remains for the next call on the same object.
    /// </summary>
    public class MongoDBV2 : MongoDbClientV2, IMongoDBV2, IMongoDbBasic
    {
        /// <summary>
        /// Restriction list held as one string with entries separated by ';'. When it is null or
        /// empty, XmlIsAllow and CNPJAllowed allow everything and QueryRestrictsCNPJs adds no
        /// filter. QueryRestrictsCNPJs matches an entry of exactly eight characters as a pattern
        /// inside the CNPJ fields, and any other entry by equality.
        /// </summary>
        private string restrictsCnpjs;
        public string RestrictsCnpjs
        {
            get
            {
                return restrictsCnpjs;
            }
            set
            {
                restrictsCnpjs = value;
            }
        }
        /// <summary>
        /// Array form of RestrictsCnpjs, filled on the first read of RestrictCnpjArray and returned
        /// unchanged afterwards. Every reader in this class first checks that RestrictsCnpjs is not
        /// empty, because Split on a null string would throw. Example: "12345678;;99" becomes
        /// ["12345678", "99"].
        /// </summary>
        private string[] restrictsCnpjArray;
        public string[] RestrictCnpjArray
        {
            get
            {
                if (restrictsCnpjArray == null)
                {
                    // Empty entries are dropped, because an empty entry would match every CNPJ in
                    // the Contains checks of XmlIsAllow.
                    restrictsCnpjArray = RestrictsCnpjs.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                }
                return restrictsCnpjArray;
            }
        }

        private int _limitSkipThread;

        /// <summary>
        /// Object serializer whose allow-list is the driver's default allowed types plus every type
        /// declared in the same assembly as IXmlMongoDB. MappingMongoDbObjects registers it for
        /// typeof(object).
        /// </summary>
        private static readonly MongoDB.Bson.Serialization.Serializers.ObjectSerializer XmlLibObjectSerializer =
            new MongoDB.Bson.Serialization.Serializers.ObjectSerializer(type => MongoDB.Bson.Serialization.Serializers.ObjectSerializer.DefaultAllowedTypes(type) || type.Assembly == typeof(IXmlMongoDB).Assembly);

        /// <summary>
        /// Event entry point: the result and status come straight from UpdateXMLEvent, so its rules
        /// apply, including that the object must be an NFe.
        /// </summary>
        public bool SaveXMLEvent(XmlLib.IXmlMongoDB XmlMongoDB, out string status)
        {
            return UpdateXMLEvent(XmlMongoDB, out status);
        }

        #region UpdateXMLEvent_AWSv2

        /// <summary>
        /// Writes an NFe event. The document is upserted with SetOnInsert, so an existing NFe
        /// document keeps its fields and only gets the event in its Events. The caller must pass an
        /// XmlLib.NFe.NFe, or the cast below throws and the exception text is returned in status.
        /// </summary>
        private bool UpdateXMLEvent(XmlLib.IXmlMongoDB xmlMongoDB, out string status)
        {
            try
            {
                status = string.Empty;
                var xmlType = "NFe";
                var xmlNfe = (XmlLib.NFe.NFe)xmlMongoDB;

                // A document blocked by the restriction list returns false with status left empty.
                // A thrown exception returns false with its message in status, so callers can tell
                // the two cases apart by status.
                if (!XmlIsAllow(xmlMongoDB.CnpjEmit, xmlMongoDB.CnpjDest, xmlMongoDB.CnpjRem, xmlMongoDB.CnpjTom))
                {
                    return false;
                }

                string itemName = xmlMongoDB.ClientCnpj + xmlMongoDB.InfNFeID;
                if (string.IsNullOrEmpty(xmlMongoDB.InfNFeID))
                {
                    itemName = xmlMongoDB.ClientCnpj + xmlMongoDB.InfCTeID;
                }

                PutAttributesRequest putAttributeRequest = new PutAttributesRequest();
                putAttributeRequest.ItemName = itemName;
                putAttributeRequest.DomainName = xmlMongoDB.ClientCnpj;
                // Events[0] is overwritten with "type-eventId", the format that SelectEvent,
                // XmlS3PathEvents and ConvertEventName later split on '-'. Example: an event type
                // of 110 and an InfEventID of ABC1 give "110-ABC1". Going through Convert.ToInt32
                // normalises the type, so when EventType holds the text "0110" the entry also
                // starts with "110".
                var eventType = Convert.ToInt32(xmlMongoDB.EventType);
                xmlNfe.Events[0] = eventType.ToString() + "-" + xmlMongoDB.InfEventID;
                // The target is always the NFe collection of the client database, whatever kind of
                // document the event belongs to. UpsertXml instead picks the collection from the
                // key.
                var collectionNfe = base.MongoDbServer.GetDatabase(xmlMongoDB.ClientCnpj).GetCollection<BsonDocument>(xmlType);
                // Serialising the whole object gives the element names that drive the update loop
                // below, one builder operation per element.
                BsonDocument bsonDocumentNFe = xmlNfe.ToBsonDocument<XmlLib.NFe.NFe>();
                var updateNFe = new UpdateBuilder();
                // The _id is InfNFeID, the same key UpsertXml uses for NFe documents, so the event
                // lands on the stored NFe when one exists.
                var queryNFe = Query.EQ("_id", xmlNfe.InfNFeID);
                // With Upsert plus SetOnInsert, only a missing document gets fields. The event is
                // added to the Events of a stored document too, once.
                var updateFlagsNFe = UpdateFlags.Upsert;
                foreach (var bson in bsonDocumentNFe)
                {
                    if (bson.Name == "Events")
                        updateNFe.AddToSet(bson.Name, xmlNfe.Events[0]);
                    else
                        updateNFe.SetOnInsert(bson.Name, bson.Value);
                }
                // Any driver or serialisation error thrown here is caught below and becomes a
                // false result with the message in status.
                collectionNfe.Update(queryNFe, updateNFe, updateFlagsNFe);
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
        /// Reads the NFe collection through LINQ and returns ClientCnpj + InfNFeID of the last
        /// document the loop visits. It returns an empty string when the loop visits none.
        /// </summary>
        private string SelectItemName(string InfNFeID, string domainClientDB)
        {
            SelectRequest selectItemNameRequest = new SelectRequest();
            string select = string.Empty;
            string itemName = string.Empty;

            var xmlType = "NFe";

            var collectionNFe = base.MongoDbServer.GetDatabase(domainClientDB).GetCollection<XmlLib.NFe.NFe>(xmlType);
            var queryableNFe = collectionNFe.AsQueryable<XmlLib.NFe.NFe>();
            var xmlNFeSearch = queryableNFe.Skip(1).Where(y => y.XmlKey == InfNFeID);

            foreach (var xmlNFe in xmlNFeSearch)
            {
                itemName = xmlNFe.ClientCnpj + xmlNFe.InfNFeID;
            }

            return itemName;
        }
        #endregion

        /// <summary>
        /// Builds the '/'-terminated list of stored event entries for one document. The collection
        /// is chosen from the key in the same order as TypeObject's Events branch: CTe, then CFe,
        /// then NFCe, else NFe. Example: Events ["110-A", "", "210-B"] give "110-A/210-B/". With no
        /// non-empty entries the method returns null rather than an empty string.
        /// </summary>
        public string SelectEvent(string ClientCNPJ, string xmlKey)
        {
            string events = string.Empty;
            var collectionEvents = MongoDbServer.GetDatabase(ClientCNPJ);
            string collectionString = string.Empty;

            // XmlKeyIsFromCTe and XmlKeyIsFromCFe return false for keys shorter than 44
            // characters. A short key therefore reaches ReturnTypeNFCeXml, which throws if the key
            // has fewer than 22 characters.
            if (XmlKeyIsFromCTe(xmlKey))
            {
                collectionString = "CTe";
            }
            else if (XmlKeyIsFromCFe(xmlKey))
            {
                collectionString = "CFe";
            }
            else if (this.ReturnTypeNFCeXml(xmlKey))
            {
                collectionString = "NFCe";
            }
            else
            {
                collectionString = "NFe";
            }

            var collection = collectionEvents.GetCollection<XmlLib.IXmlMongoDB>(collectionString);
            var query = Query.EQ("_id", xmlKey);
            // The key must exist in that collection. When FindOne finds nothing it returns null,
            // and reading Events on the next line throws NullReferenceException.
            var xmlDBList = collection.FindOne(query);
            if (xmlDBList.Events != null)
            {
                foreach (var events2 in xmlDBList.Events)
                {
                    // Empty entries are skipped so they add no empty segment, such as "//", to the
                    // joined text.
                    if (events2 != string.Empty)
                    {
                        events += events2;
                        events += "/";
                    }
                }
            }
            if (!string.IsNullOrEmpty(events))
            {
                return events;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the S3 key of one event file from an Events entry of the form "type-eventId",
        /// using the text after the first '-' with every '/' removed. Example: client "C" and entry
        /// "110-ABC1/" give "XML/C/Events/ABC1.xml". An entry without '-' throws
        /// IndexOutOfRangeException at eventSplited[1], and an id that itself contains '-' is cut
        /// at that dash.
        /// </summary>
        public string XmlS3PathEvents(XmlLib.IXmlMongoDB xmlDB, string events)
        {
            StringBuilder path = new StringBuilder();

            path.Append("XML/");
            path.Append(xmlDB.ClientCnpj);
            path.Append("/");
            path.Append("Events");
            path.Append("/");
            string[] eventSplited = events.Split('-');
            path.Append(eventSplited[1].Replace("/", "")); // Same as the InfEventID
            path.Append(".xml");

            return path.ToString();
        }

        /// <summary>
        /// Builds the local relative path of an event file from the same "type-eventId" entry,
        /// under an "Eventos" folder with backslash separators. Example: entry "110-ABC1" with
        /// AllTheSame gives "Eventos\ABC1.xml". Any other order gives
        /// "Eventos\&lt;InfNFeID&gt;\ABC1.xml", so the events sit in a folder named after their
        /// document.
        /// </summary>
        public string XmlWhereToSaveEvents(XmlLib.IXmlMongoDB xmlDB, string events, EnumXMLOrderTypes xmlOrder)
        {
            string local = "";
            string barra = "\\";
            string path = "";

            string[] eventSplited = events.Split('-');

            // Nome do objeto = codigo do evento(informado no inicio) - InfEventId(informado no final, mas é igual ao InfEventID do xml)
            path = eventSplited[1].Replace("/", "") + ".xml";

            if (xmlOrder == EnumXMLOrderTypes.AllTheSame)
            {
                return local + "Eventos" + barra + path;
            }
            else
            {
                // Only a null InfNFeID sends the folder name to InfCTeID. An empty InfNFeID stays
                // in this branch and yields an empty folder name, as in "Eventos\\ABC1.xml".
                if (xmlDB.InfNFeID != null)
                {
                    return local + "Eventos" + barra + xmlDB.InfNFeID + barra + path;
                }
                else
                {
                    return local + "Eventos" + barra + xmlDB.InfCTeID + barra + path;
                }
            }
        }

        /// <summary>
        /// Same layout as XmlS3PathEvents, but it takes the bare event id, so nothing is split or
        /// stripped. Example: key "ABC1" and client "C" give "XML/C/Events/ABC1.xml".
        /// </summary>
        public string XmlS3PathSingleEvent(string eventKey, string clientCnpj)
        {
            StringBuilder path = new StringBuilder();

            path.Append("XML/");
            path.Append(clientCnpj);
            path.Append("/");
            path.Append("Events");
            path.Append("/");
            path.Append(eventKey);
            path.Append(".xml"); // Same as the InfEventID
            return path.ToString();
        }

        /// <summary>
        /// Converts a list of types of the events to a string with names on it to show in the download Xml window
        /// </summary>
        /// <param name="events"></param>
        /// <returns></returns>
        public string ConvertEventName(string events)
        {
            //Remove all the empty spaces in the events list
            string[] eventos = events.Split('/').Where(x => !string.IsNullOrEmpty(x)).ToArray();
            // The input is text in the form SelectEvent produces, e.g. "110-A/210-B/". Splitting
            // on '/' and dropping empty parts yields ["110-A", "210-B"], so the trailing '/' adds
            // nothing.
            string nomeEvento = string.Empty;

            foreach (var evento in eventos)
            {
                string[] eventoSplit = evento.Split('-').Where(x => !string.IsNullOrEmpty(x)).ToArray();

                // Enum.Parse accepts either a member name or a numeric string, so a numeric type
                // prefix parses even when no member has that value. Text that is neither throws
                // ArgumentException and aborts the whole conversion.
                EnumTypeOfManifestation eventoTipo = (EnumTypeOfManifestation)Enum.Parse(typeof(EnumTypeOfManifestation), eventoSplit[0]);
                // The separator is added only once a name has been written. When
                // EventsNamePortugues returns null, += null appends nothing, so unlabelled types
                // are left out. Example: "A-x/B-y", where only B has a label, gives just B's label
                // with no leading " / ".
                if (!string.IsNullOrEmpty(nomeEvento))
                {
                    nomeEvento += " / ";
                }
                nomeEvento += this.EventsNamePortugues(eventoTipo);
            }

            return nomeEvento;
        }

        /// <summary>
        /// Returns a fixed display label for each listed EnumTypeOfManifestation member, checked
        /// one by one. The comments inside only group the members by document kind.
        /// </summary>
        public string EventsNamePortugues(EnumTypeOfManifestation typeEvent)
        {
            if (typeEvent == EnumTypeOfManifestation.Conf_Operacao)
            {
                return "Confirmação de Operação";
            }
            else if (typeEvent == EnumTypeOfManifestation.Ciente_Operacao)
            {
                return "Ciência da Operação";
            }
            else if (typeEvent == EnumTypeOfManifestation.NaoRealizada_Operacao)
            {
                return "Desc. de Operação";
            }
            else if (typeEvent == EnumTypeOfManifestation.OperacaoNaoRealizada)
            {
                return "Operação Não Realizada";
            }
            else if (typeEvent == EnumTypeOfManifestation.Canc_NFe)
            {
                return "Cancelamento";
            }
            else if (typeEvent == EnumTypeOfManifestation.C_Correcao)
            {
                return "Carta de Correção";
            }
            else if (typeEvent == EnumTypeOfManifestation.RegMultimodal)
            {
                return "Reg. Multimodal";
            }
            else if (typeEvent == EnumTypeOfManifestation.EmissaoEmPendencia)
            {
                return "Emissão em Contigencia";
            }
            // CTe
            else if (typeEvent == EnumTypeOfManifestation.PassagemFisco)
            {
                return "Passagem Fisco";
            }
            else if (typeEvent == EnumTypeOfManifestation.CTeAutorizadoParaUtilizarNoModalRodoviarioComoNFe)
            {
                return "Aut. para NF-e";
            }
            else if (typeEvent == EnumTypeOfManifestation.RegistroDePassagem)
            {
                return "Reg. de Passagem";
            }
            else if (typeEvent == EnumTypeOfManifestation.Canc_CTe)
            {
                return "Cancelamento CT-e";
            }
            else if (typeEvent == EnumTypeOfManifestation.InfGTVe)
            {
                return "Informações da GTV";
            }
            // MDFe
            else if (typeEvent == EnumTypeOfManifestation.MdfeAutorizado)
            {
                return "MDF-e Autorizado";
            }
            else if (typeEvent == EnumTypeOfManifestation.RegistroPassagemAutomatico)
            {
                return "Registro de Passagem Automático";
            }
            else if (typeEvent == EnumTypeOfManifestation.MdfeCancelado)
            {
                return "MDF-e Cancelado";
            }
            // CTe Novos 18/09/2018
            else if (typeEvent == EnumTypeOfManifestation.CTeCompAutorizado)
            {
                return "Aut. CT-e Complementar";
            }
            else if (typeEvent == EnumTypeOfManifestation.CteCompCancelado)
            {
                return "Cancelamento CT-e Complementar";
            }
            else if (typeEvent == EnumTypeOfManifestation.CteSubstituicao)
            {
                return "CT-e de Substituição";
            }
            else if (typeEvent == EnumTypeOfManifestation.CTeEpecAutorizado)
            {
                return "CT-e de Anulação";
            }
            else if (typeEvent == EnumTypeOfManifestation.EpecLiberacao)
            {
                return "Liberação de EPEC";
            }
            else if (typeEvent == EnumTypeOfManifestation.LiberacaoPrazoCanc)
            {
                return "Liberação Prazo Cancelamento";
            }
            // CTe 17/12/2018
            else if (typeEvent == EnumTypeOfManifestation.RedespachoAutorizado)
            {
                return "Aut. Redespacho";
            }
            else if (typeEvent == EnumTypeOfManifestation.RedespIntermediarioAutorizado)
            {
                return "Aut. Redespacho Intermediário";
            }
            else if (typeEvent == EnumTypeOfManifestation.SubcontratacaoAutorizado)
            {
                return "Aut. Subcontratação";
            }
            else if (typeEvent == EnumTypeOfManifestation.ServicoMultimodalAutorizado)
            {
                return "Aut. Serviço Vinculado Multimodal";
            }
            else if (typeEvent == EnumTypeOfManifestation.P_Desacordo)
            {
                return "Prestação do Serviço em Desacordo";
            }

            // Members without a label end here. ConvertEventName relies on this null to leave them
            // out of the joined text.
            return null;
        }

        /// <summary>
        /// Counts the documents of collection domainCount in the client database that match year,
        /// month, emitter and destination. The filter text comes from MongoDbXmlsQuery and is
        /// parsed by BsonSerializer; the restriction list is not added to it. The long count goes
        /// through Convert.ToInt32, which throws OverflowException above int.MaxValue.
        /// </summary>
        public int CountXmlsMongo(string cnpjClient, string CurrentYear, string CurrentMonth, string CurrentCnpjEmit,
            string CurrentCnpjDest, string domainCount)
        {
            var queryMongo = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(
                MongoDbXmlsQuery(CurrentYear, CurrentMonth, CurrentCnpjEmit, CurrentCnpjDest, string.Empty, string.Empty)));
            return Convert.ToInt32(MongoDbServer.GetDatabase(cnpjClient).GetCollection<XmlCFe>(domainCount).Count(queryMongo));
        }

        /// <summary>
        /// Same count as CountXmlsMongo, with the CnpjRem and CnpjTom clauses added. An empty
        /// argument drops its clause.
        /// </summary>
        public int CountXmlsCTeMongo(string cnpjClient, string CurrentYear, string CurrentMonth, string CurrentCnpjEmit,
            string CurrentCnpjDest, string CurrentCnpjRem, string CurrentCnpjTom, string domainCount)
        {
            var queryMongo = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(
                MongoDbXmlsQuery(CurrentYear, CurrentMonth, CurrentCnpjEmit, CurrentCnpjDest, CurrentCnpjRem, CurrentCnpjTom)));
            return Convert.ToInt32(MongoDbServer.GetDatabase(cnpjClient).GetCollection<XmlCFe>(domainCount).Count(queryMongo));
        }

        /// <summary>
        /// Builds a filter in mongo shell syntax (unquoted names, single-quoted strings), adding
        /// one $eq clause per non-empty argument and then removing the last comma. Example: month
        /// "03" and emitter "9" give "{MonthEmission : {$eq : 3},CnpjEmit : {$eq : '9'}}". With
        /// every argument empty the result is "{}", which matches every document.
        /// </summary>
        public string MongoDbXmlsQuery(string CurrentYear, string CurrentMonth, string CurrentCnpjEmit, string CurrentCnpjDest,
            string CurrentCnpjRem, string CurrentCnpjTom)
        {
            string query = "{";
            if (!string.IsNullOrEmpty(CurrentYear))
            {
                // Year and month are stored as integers, so the text is converted: "03" becomes 3,
                // and text that is not a number throws FormatException before any query is sent.
                query = query + "YearEmission : {$eq : " + Convert.ToInt32(CurrentYear) + "},";
            }
            if (!string.IsNullOrEmpty(CurrentMonth))
            {
                int convertMonth = Convert.ToInt32(CurrentMonth);
                query = query + "MonthEmission : {$eq : " + convertMonth + "},";
            }
            if (!string.IsNullOrEmpty(CurrentCnpjEmit))
            {
                // CNPJ values are escaped before being wrapped in single quotes, so a quote inside
                // the value stays part of the string instead of closing it.
                query = query + "CnpjEmit : {$eq : '" + EscapeQueryValue(CurrentCnpjEmit) + "'},";
            }
            if (!string.IsNullOrEmpty(CurrentCnpjDest))
            {
                query = query + "CnpjDest : {$eq : '" + EscapeQueryValue(CurrentCnpjDest) + "'},";
            }
            if (!string.IsNullOrEmpty(CurrentCnpjRem))
            {
                query = query + "CnpjRem : {$eq : '" + EscapeQueryValue(CurrentCnpjRem) + "'},";
            }
            if (!string.IsNullOrEmpty(CurrentCnpjTom))
            {
                query = query + "CnpjTom : {$eq : '" + EscapeQueryValue(CurrentCnpjTom) + "'},";
            }
            //Remove the extra ',' at the end of the string
            if (query.EndsWith(","))
                query = query.Remove(query.Length - 1);
            query = query + "}";
            return query;
        }

        /// <summary>
        /// Escapes values for the hand-built query strings. Backslashes are doubled first, because
        /// doubling them after the quote escapes would also double the backslashes just added.
        /// Example: a'b\c becomes a\'b\\c. A null value throws, so callers pass only non-empty
        /// strings.
        /// </summary>
        private static string EscapeQueryValue(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"");
        }

        #region AWS v2

        /// <summary>
        /// Finds one stored document by key and returns its S3 key. It returns null when the
        /// document is missing or blocked by the restriction list. The generic type picks the class
        /// used to read the document (CFe, NFSe, NFeInut, CTe, else NFe for the remaining types),
        /// and TypeObject picks the collection.
        /// </summary>
        public string XmlFormatingS3Path(string xmlKey, string cnpjClient, EnumXmlType xmlType)
        {
            IXmlMongoDB xml = null;

            if (xmlType == EnumXmlType.CFe)
                xml = this.QueringMongoDBForDownload<CFe>(xmlKey, cnpjClient, xmlType);
            else if (xmlType == EnumXmlType.NFSe)
                xml = this.QueringMongoDBForDownload<NFSe>(xmlKey, cnpjClient, xmlType);
            else if (xmlType == EnumXmlType.NFeInutilizada)
            {
                xml = this.QueringMongoDBForDownload<NFeInut>(xmlKey, cnpjClient, xmlType);
                // NFeInutilizada and CTe records may lack XmlKey. The id is copied only into the
                // loaded object, which is not written back, so the S3 key below ends with InfNFeID
                // or InfCTeID.
                if (xml != null && string.IsNullOrEmpty(xml.XmlKey))
                    xml.XmlKey = xml.InfNFeID;
            }
            else if (xmlType == EnumXmlType.CTe)
            {
                xml = this.QueringMongoDBForDownload<CTe>(xmlKey, cnpjClient, xmlType);
                if (xml != null && string.IsNullOrEmpty(xml.XmlKey))
                    xml.XmlKey = xml.InfCTeID;
            }
            else
                xml = this.QueringMongoDBForDownload<NFe>(xmlKey, cnpjClient, xmlType);

            if (xml != null)
                return XmlS3Path(cnpjClient, xml.CnpjEmit, xml.CnpjDest, xml.YearEmission, xml.MonthEmission, xml.DayEmission, xml.XmlKey, xmlType);

            return null;
        }

        /// <summary>
        /// Consulta o MongoDB pela chave e retorna o xml, se os CNPJs dele forem permitidos
        /// </summary>
        /// <param name="xmlKey"></param>
        /// <param name="cnpjClient"></param>
        /// <param name="XmlType"></param>
        /// <returns></returns>
        public T QueringMongoDBForDownload<T>(string xmlKey, string cnpjClient, EnumXmlType XmlType)
        {
            // For the Events type the collection is chosen from the key's digits, so an event
            // lookup reads the parent document's collection.
            string typeObj = TypeObject(XmlType, xmlKey);
            var mongoDBCollec = MongoDbServer.GetDatabase(cnpjClient).GetCollection<T>(typeObj);
            var query = Query.EQ("_id", xmlKey);
            // FindOne returns null (default of T) when no document has this _id, and that null is
            // returned unchanged.
            var xml = mongoDBCollec.FindOne(query);

            // The restriction check runs only when the value of T implements IXmlMongoDB. Values
            // of other types are returned as found.
            var xmlMongo = (xml as IXmlMongoDB);
            if (xmlMongo != null && !this.XmlIsAllow(xmlMongo.CnpjEmit, xmlMongo.CnpjDest, xmlMongo.CnpjRem, xmlMongo.CnpjTom))
            {
                return default(T);
            }
            return xml;
        }

        /// <summary>
        /// Fills pathsOfS3 with local save path → S3 key for every document matching the selected
        /// year, month and CNPJ plus the restriction list. currentSelectIndex fills whichever
        /// parameter is still missing. Example: year set, month empty and a selection of "Março"
        /// give month "03"; year empty and a selection shorter than 5 characters make it the year;
        /// otherwise it becomes the emitter or the destination, depending on the order.
        /// truncatedXML is set to false and never changed here.
        /// </summary>
        public void MountingTheMongoDBPath(string cnpjClient, out Dictionary<string, string> pathsOfS3, string currentCNPJdest, string currentCNPJemit, string currentMonth, string currentYear,
           string currentSelectIndex, out bool truncatedXML, EnumXMLOrderTypes enumXMLorder, EnumXMLOrderTypes enumXMLDownloadOrder, EnumXmlType typeXml, bool saveNumNf = false)
        {
            //Select what month and year was selected
            if (string.IsNullOrEmpty(currentMonth) && !string.IsNullOrEmpty(currentYear))
                currentMonth = MonthsFormatName(currentSelectIndex, true);
            else if (currentSelectIndex.Length < 5 && string.IsNullOrEmpty(currentYear))
                currentYear = currentSelectIndex;
            else if (enumXMLorder == EnumXMLOrderTypes.NfeEmitNfeRem || enumXMLorder == EnumXMLOrderTypes.NfeRemNfeEmit)
                currentCNPJemit = currentSelectIndex;
            else if (enumXMLorder == EnumXMLOrderTypes.NfeEmitNfeDest || enumXMLorder == EnumXMLOrderTypes.NfeDestNfeEmit)
                currentCNPJdest = currentSelectIndex;
            //If the user selects nfe, cte analysis, and vice versa, this needs to be clear, because we cache this var
            pathsOfS3 = new Dictionary<string, string>();
            truncatedXML = false;
            //Checking what object type is needed


            var typeObj = TypeObject(typeXml, "");
            var fileName = string.Empty;
            var mongoDBCollec = MongoDbServer.GetDatabase(cnpjClient);

            #region MongoDBQuery

            // Restricted CNPJs are applied in this query, as in QueringDBForDownload.
            IMongoQuery queryMongo = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(
                this.MongoDbXmlsQuery(currentYear, currentMonth, currentCNPJemit, currentCNPJdest, string.Empty, string.Empty)));
            // Null means there is no restriction list. Otherwise the OR of the CNPJ clauses is
            // ANDed with the period filter.
            var queryRestricts = this.QueryRestrictsCNPJs(typeXml);
            if (queryRestricts != null)
                queryMongo = Query.And(queryMongo, queryRestricts);

            #endregion

            if (typeXml == EnumXmlType.CTe)
            {
                var cteInMongo = mongoDBCollec.GetCollection<CTe>(typeObj);

                foreach (var cte in cteInMongo.Find(queryMongo))
                {
                    // CTe documents use InfCTeID as the file name in both paths, while CFe and NFe
                    // documents use XmlKey.
                    var nfeS3path = XmlS3Path(cnpjClient, cte.CnpjEmit, cte.CnpjDest, cte.YearEmission, cte.MonthEmission, cte.DayEmission, cte.InfCTeID, typeXml);
                    var nfeSavingPath = XmlWhereToSave(cnpjClient, cte.CnpjEmit, cte.CnpjDest, cte.YearEmission, cte.MonthEmission, cte.DayEmission, cte.InfCTeID, typeXml, enumXMLDownloadOrder);


                    // Dictionary.Add throws ArgumentException when two documents produce the same
                    // local path, for example with AllTheSame order and two files of equal name.
                    pathsOfS3.Add(nfeSavingPath, nfeS3path);

                }
            }
            else if (typeXml == EnumXmlType.CFe)
            {
                var cFeInMongo = mongoDBCollec.GetCollection<CFe>(typeObj);

                foreach (var cFe in cFeInMongo.Find(queryMongo))
                {
                    var nfeS3path = XmlS3Path(cnpjClient, cFe.CnpjEmit, cFe.CnpjDest, cFe.YearEmission, cFe.MonthEmission, cFe.DayEmission, cFe.XmlKey, typeXml);
                    var nfeSavingPath = XmlWhereToSave(cnpjClient, cFe.CnpjEmit, cFe.CnpjDest, cFe.YearEmission, cFe.MonthEmission, cFe.DayEmission, cFe.XmlKey, typeXml, enumXMLDownloadOrder);


                    pathsOfS3.Add(nfeSavingPath, nfeS3path);

                }
            }
            else
            {
                var nfeInMongo = mongoDBCollec.GetCollection<NFe>(typeObj);

                foreach (var nfe in nfeInMongo.Find(queryMongo))
                {
                    var nfeS3path = XmlS3Path(cnpjClient, nfe.CnpjEmit, nfe.CnpjDest, nfe.YearEmission, nfe.MonthEmission, nfe.DayEmission, nfe.XmlKey, typeXml);
                    // With saveNumNf the local file is named after NumNFe, e.g. "123.xml", while
                    // the S3 key keeps XmlKey. Equal numbers from different emitters then collide
                    // in the dictionary under orders that don't separate emitters.
                    var nfeSavingPath = XmlWhereToSave(cnpjClient, nfe.CnpjEmit, nfe.CnpjDest, nfe.YearEmission, nfe.MonthEmission, nfe.DayEmission, saveNumNf ? nfe.NumNFe.ToString() : nfe.XmlKey, typeXml, enumXMLDownloadOrder);


                    pathsOfS3.Add(nfeSavingPath, nfeS3path);

                }
            }
        }

        /// <summary>
        /// Returns [local path, S3 key] pairs for documents matching the period, day range, CNPJs
        /// and restriction list, each optionally preceded by one pair per stored event. Documents
        /// are cast by XmlType to NFeInut, CFe or NFe, so a CTe type throws InvalidCastException;
        /// XmlCTeFormatingS3PathConcurrentDic handles CTe.
        /// </summary>
        public List<string[]> XmlFormatingS3PathConcurrentDic(string cnpjClient, string cnpjDest, string cnpjEmit, string month, string year, int dayFrom, int dayTo,
            out bool truncated, bool MoreResults, EnumXMLOrderTypes xmlOrder, EnumXmlType XmlType, bool downloadEvents, bool downloadXmlNumber)
        {
            var xmls = new List<object>();
            // QueringDBForDownload sets truncated to false and never changes it, so this loop body
            // runs exactly once whatever MoreResults holds.
            do
            {
                xmls.AddRange(QueringDBForDownload(cnpjClient, cnpjDest, cnpjEmit, string.Empty, string.Empty, month, year, dayFrom, dayTo, out truncated, XmlType));
            }
            while (truncated & MoreResults);

            if (xmls.Count > 0)
            {
                var storage = new List<string[]>();
                foreach (var xml in xmls)
                {
                    var xmlS3Path = string.Empty;
                    var xmlLocalStoragePath = string.Empty;
                    // All three holders start as new objects, so the event block below can read
                    // nfe.Events and cFe.Events without a null check on the variables. Only the
                    // holder matching XmlType is replaced by the loaded document.
                    var cFe = new XmlLib.CFe.CFe();
                    var nfe = new XmlLib.NFe.NFe();
                    var nfeInut = new XmlLib.NFe.NFeInut();
                    if (XmlType == EnumXmlType.NFeInutilizada)
                    {
                        nfeInut = (NFeInut)xml;
                        xmlS3Path = XmlS3Path(cnpjClient, nfeInut.CnpjEmit, nfeInut.CnpjDest, nfeInut.YearEmission, nfeInut.MonthEmission, nfeInut.DayEmission, nfeInut.InfNFeID, XmlType);
                        xmlLocalStoragePath = XmlWhereToSave(cnpjClient, nfeInut.CnpjEmit, nfeInut.CnpjDest, nfeInut.YearEmission, nfeInut.MonthEmission, nfeInut.DayEmission, nfeInut.InfNFeID, XmlType, xmlOrder);
                    }

                    else
                    {
                        if (XmlType == EnumXmlType.CFe)
                        {
                            cFe = (CFe)xml;
                            xmlS3Path = XmlS3Path(cnpjClient, cFe.CnpjEmit, cFe.CnpjDest, cFe.YearEmission, cFe.MonthEmission, cFe.DayEmission, cFe.XmlKey, XmlType);
                            xmlLocalStoragePath = XmlWhereToSave(cnpjClient, cFe.CnpjEmit, cFe.CnpjDest, cFe.YearEmission, cFe.MonthEmission, cFe.DayEmission, downloadXmlNumber ? cFe.NumCFe.ToString() : cFe.XmlKey, XmlType, xmlOrder);
                        }
                        else
                        {
                            nfe = (NFe)xml;
                            xmlS3Path = XmlS3Path(cnpjClient, nfe.CnpjEmit, nfe.CnpjDest, nfe.YearEmission, nfe.MonthEmission, nfe.DayEmission, nfe.XmlKey, XmlType);
                            xmlLocalStoragePath = XmlWhereToSave(cnpjClient, nfe.CnpjEmit, nfe.CnpjDest, nfe.YearEmission, nfe.MonthEmission, nfe.DayEmission, downloadXmlNumber ? nfe.NumNFe.ToString() : nfe.XmlKey, XmlType, xmlOrder);
                        }
                    }

                    // Adds one pair per non-empty event entry, before the document's own pair. The
                    // try covers both loops, so an entry that breaks path building (for example
                    // one without '-') drops itself and the remaining events of that document. The
                    // document pair is still added afterwards.
                    if (downloadEvents)
                    {
                        try
                        {
                            if (nfe.Events != null)
                            {
                                foreach (var events in nfe.Events)
                                {
                                    if (!string.IsNullOrEmpty(events))
                                    {
                                        storage.Add(new string[] { this.XmlWhereToSaveEvents(nfe, events, xmlOrder), this.XmlS3PathEvents(nfe, events) });
                                    }
                                }
                            }
                            if (cFe.Events != null)
                            {
                                foreach (var events in cFe.Events)
                                {
                                    if (!string.IsNullOrEmpty(events))
                                    {
                                        storage.Add(new string[] { this.XmlWhereToSaveEvents(cFe, events, xmlOrder), this.XmlS3PathEvents(cFe, events) });
                                    }
                                }
                            }
                        }
                        catch (Exception) { }
                    }

                    // A pair is kept only when both paths exist. XmlWhereToSave returns an empty
                    // string for orders it doesn't handle, such as the CTe orders, so such
                    // documents are dropped without an error.
                    if (!string.IsNullOrEmpty(xmlS3Path) && !string.IsNullOrEmpty(xmlLocalStoragePath))
                    {
                        // Add the xmlwhere to save as Key and the location of the s3 as a value
                        storage.Add(new string[] { xmlLocalStoragePath, xmlS3Path });
                    }
                }
                return storage;
            }
            return new List<string[]>();
        }

        /// <summary>
        /// Consulta o MongoDB pela chave retorna uma lista com o caminho de origem e destino no S3 de cada Xml
        /// </summary>
        /// <param name="day"></param>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <param name="cnpjDest"></param>
        /// <param name="cnpjEmit"></param>
        /// <param name="cnpjRem"></param>
        /// <param name="cnpjTom"></param>
        /// <param name="xmlKey"></param>
        /// <param name="xmlOrder"></param>
        /// <param name="typeXml"></param>
        /// <returns>
        /// Retorna List[FileName] = FullPath
        /// </returns>
        public List<string[]> XmlCTeFormatingS3PathConcurrentDic(string cnpjClient, string cnpjDest, string cnpjEmit,
            string cnpjRem, string cnpjTom, string month, string year, int dayFrom, int dayTo, out bool truncated, bool MoreResults, EnumXMLOrderTypes xmlOrder, EnumXmlType XmlType, bool downloadEvents, bool downloadXmlNumber)
        {
            // CTe counterpart of XmlFormatingS3PathConcurrentDic: the same single pass over
            // QueringDBForDownload, but every object is cast to CTe. The local path comes from
            // XmlWhereCTeToSave, which also handles the Rem and Tom orders.
            var xmls = new List<object>();
            do
            {
                xmls.AddRange(QueringDBForDownload(cnpjClient, cnpjDest, cnpjEmit, cnpjRem, cnpjTom, month, year, dayFrom, dayTo, out truncated, XmlType));
            }
            while (truncated & MoreResults);

            if (xmls.Count > 0)
            {
                var storage = new List<string[]>();
                foreach (var xml in xmls)
                {
                    string xmlS3Path = string.Empty;
                    string xmlLocalStoragePath = string.Empty;
                    var cte = new XmlLib.CTe.CTe();
                    // The cast assumes XmlType is CTe; objects of another class throw
                    // InvalidCastException here.
                    cte = (XmlLib.CTe.CTe)xml;
                    xmlS3Path = XmlS3Path(cnpjClient, cte.CnpjEmit, cte.CnpjDest, cte.YearEmission, cte.MonthEmission, cte.DayEmission, cte.InfCTeID, XmlType);
                    xmlLocalStoragePath = XmlWhereCTeToSave(cnpjClient, cte.CnpjEmit, cte.CnpjDest, cte.CnpjRem, cte.CnpjTom, cte.YearEmission, cte.MonthEmission, cte.DayEmission, cte.InfCTeID, XmlType, xmlOrder);

                    if (downloadEvents)
                    {
                        try
                        {
                            if (cte.Events != null)
                            {
                                foreach (var events in cte.Events)
                                {
                                    if (!string.IsNullOrEmpty(events))
                                    {
                                        storage.Add(new string[] { this.XmlWhereToSaveEvents(cte, events, xmlOrder), this.XmlS3PathEvents(cte, events) });
                                    }
                                }
                            }
                        }
                        catch (Exception) { }
                    }
                    if (!string.IsNullOrEmpty(xmlS3Path) && !string.IsNullOrEmpty(xmlLocalStoragePath))
                    {
                        // Add the xmlwhere to save as Key and the location of the s3 as a value
                        storage.Add(new string[] { xmlLocalStoragePath, xmlS3Path });
                    }
                }
                return storage;
            }
            return new List<string[]>();
        }

        /// <summary>
        /// Loads every matching document of one type into a list of objects, without paging. The
        /// typed collection is held in a dynamic variable so that one call site can serve the NFe,
        /// CFe, CTe and NFeInut classes; NFe, NFSe and NFCe share the NFe class. Any other type
        /// leaves the variable null, and the Find call then throws RuntimeBinderException.
        /// </summary>
        private IEnumerable<object> QueringDBForDownload(string cnpjClient, string cnpjDest, string cnpjEmit, string cnpjRem,
            string cnpjTom, string month, string year, int dayFrom, int dayTo, out bool truncated, EnumXmlType xmlType)
        {
            var mongoDBCollec = MongoDbServer.GetDatabase(cnpjClient);
            dynamic mongoDBCollecType = null;
            switch (xmlType)
            {
                case EnumXmlType.NFe:
                case EnumXmlType.NFSe:
                case EnumXmlType.NFCe:
                    mongoDBCollecType = mongoDBCollec.GetCollection<NFe>(TypeObject(xmlType));
                    break;
            }
            if (xmlType == EnumXmlType.CFe)
                mongoDBCollecType = mongoDBCollec.GetCollection<CFe>(TypeObject(xmlType));
            if (xmlType == EnumXmlType.CTe)
                mongoDBCollecType = mongoDBCollec.GetCollection<CTe>(TypeObject(xmlType));

            if (xmlType == EnumXmlType.NFeInutilizada)
                mongoDBCollecType = mongoDBCollec.GetCollection<NFeInut>(TypeObject(xmlType));

            // Always false on return, which is why the callers' do/while loops run once.
            truncated = false;
            List<object> xmls = new List<object>();

            #region MongoDBQuery

            // The filter text comes from selectExpression, which writes quoted names and a day
            // range. It is parsed into a query document before the restriction clauses are ANDed
            // in.
            IMongoQuery queryMongo = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(new StringBuilder(selectExpression(year, month, cnpjEmit, cnpjDest, cnpjRem, cnpjTom, dayFrom, dayTo)).ToString()));


            #endregion

            #region Cnpjs Restritos (filtro no mongo tb)
            var queryRestricts = this.QueryRestrictsCNPJs(xmlType);

            IMongoQuery linq = queryMongo;
            if (queryRestricts != null)
                linq = Query.And(queryMongo, queryRestricts);
            // Find is bound at run time on the dynamic collection. The loop below pulls the whole
            // cursor into memory.
            var xmlSearch = mongoDBCollecType.Find(linq);
            #endregion

            foreach (var xml in xmlSearch)
            {
                xmls.Add(xml);
            }

            return xmls;
        }

        /// <summary>
        /// Consulta o MongoDB pela chave retorna uma lista com o caminho de origem e destino no S3 de cada Xml
        /// </summary>
        /// <param name="day"></param>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <param name="cnpjDest"></param>
        /// <param name="cnpjEmit"></param>
        /// <param name="xmlKey"></param>
        /// <param name="xmlOrder"></param>
        /// <param name="typeXml"></param>
        /// <returns>
        /// Retorna List[FilePath] = NameSave
        /// </returns>
        public Dictionary<string, string> XmlFormatingS3Path(string cnpjClient, string day, string month, string year, string cnpjDest,
            string cnpjEmit, string xmlKey, EnumXMLOrderTypes xmlOrder, EnumXmlType XmlType, bool nameNumNfe, string numNF = "")
        {
            //Dictionary para armazernar os url de origem e destino do os ficheiros no S3
            var xmlsPathsMultiDic = new Dictionary<string, string>();

            // The date parts arrive as text. Convert.ToInt32 turns null into 0 but throws
            // FormatException on an empty or non-numeric string.
            var xmlS3Path = XmlS3Path(cnpjClient, cnpjEmit, cnpjDest, Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), xmlKey, XmlType);
            // With nameNumNfe the local file is named numNF + ".xml". The default empty numNF then
            // gives just ".xml".
            var xmlLocalStoragePath = XmlWhereToSave(cnpjClient, cnpjEmit, cnpjDest, Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), nameNumNfe ? numNF : xmlKey, XmlType, xmlOrder);

            // Add the xmlwhere to save as Key and the location of the s3 as a value
            xmlsPathsMultiDic.Add(xmlLocalStoragePath, xmlS3Path);

            return xmlsPathsMultiDic;
        }

        /// <summary>
        /// Builds the index entry that InsertCnpjIndex stores: _id is the CNPJ followed by the type
        /// code, and Date holds the whitespace-separated parts of data. Example: cnpj "9", type 1
        /// and data "Y-3" give _id "91" and Date ["Y-3"]. Split() with no argument splits on
        /// whitespace, and DateFormatMongoDBSearch produces no spaces, so Date has one element.
        /// </summary>
        public TableIndex FormatTableIndex(string cnpj, string data, int type)
        {
            TableIndex tableIndex = new TableIndex();
            tableIndex._id = cnpj + type;
            tableIndex.Cnpj = cnpj;
            var datas = data.Split();
            tableIndex.Date = datas;
            tableIndex.Type = type;
            return tableIndex;
        }

        /// <summary>
        /// Converts between month numbers and Portuguese month names. In the forward direction,
        /// months 1 to 9 match with or without a leading zero and 10 to 12 only as two digits. In
        /// reverse it always returns two digits, e.g. "Março" gives "03". XmlWhereToSave passes
        /// monthEmission.ToString(), so month 3 arrives as "3" and maps to "Março".
        /// </summary>
        public string MonthsFormatName(string month, bool reverse)
        {
            if (!reverse)
            {
                if (month == "01" || month == "1")
                {
                    return "Janeiro";
                }

                if (month == "02" || month == "2")
                {
                    return "Fevereiro";
                }

                if (month == "03" || month == "3")
                {
                    return "Março";
                }

                if (month == "04" || month == "4")
                {
                    return "Abril";
                }

                if (month == "05" || month == "5")
                {
                    return "Maio";
                }

                if (month == "06" || month == "6")
                {
                    return "Junho";
                }

                if (month == "07" || month == "7")
                {
                    return "Julho";
                }

                if (month == "08" || month == "8")
                {
                    return "Agosto";
                }

                if (month == "09" || month == "9")
                {
                    return "Setembro";
                }

                if (month == "10" || month == "10")
                {
                    return "Outubro";
                }

                if (month == "11" || month == "11")
                {
                    return "Novembro";
                }

                if (month == "12" || month == "12")
                {
                    return "Dezembro";
                }
            }
            else
            {
                if (month == "Janeiro")
                {
                    return "01";
                }

                if (month == "Fevereiro")
                {
                    return "02";
                }

                if (month == "Março")
                {
                    return "03";
                }

                if (month == "Abril")
                {
                    return "04";
                }

                if (month == "Maio")
                {
                    return "05";
                }

                if (month == "Junho")
                {
                    return "06";
                }

                if (month == "Julho")
                {
                    return "07";
                }

                if (month == "Agosto")
                {
                    return "08";
                }

                if (month == "Setembro")
                {
                    return "09";
                }

                if (month == "Outubro")
                {
                    return "10";
                }

                if (month == "Novembro")
                {
                    return "11";
                }

                if (month == "Dezembro")
                {
                    return "12";
                }
            }

            // Unmatched input, e.g. "13" or a name with other accents or case, ends here with an
            // empty string. XmlWhereToSave then puts it in the path as an empty folder name.
            return "";
        }

        /// <summary>
        /// Builds the S3 key of a document. NFeInutilizada gives
        /// "XML/{client}/InutNFe/{emitter}/{year}/{month}/{key}.xml", with no day. CFe gives
        /// "XML/CFe/{client}/{emitter}/{year}/{month}/{day}/{key}.xml", and every other type gives
        /// "XML/{client}/{destination}/{year}/{month}/{day}/{key}.xml". Numbers are not
        /// zero-padded, so month 3 and day 7 give ".../3/7/...".
        /// </summary>
        public string XmlS3Path(string clientCnpj, string cnpjEmit, string cnpjDest, int yearEmission, int monthEmission,
            int dayEmission, string xmlKey, EnumXmlType typeXml)
        {
            StringBuilder path = new StringBuilder();

            if (typeXml == EnumXmlType.NFeInutilizada)
            {
                path.Append("XML/");
                path.Append(clientCnpj);
                path.Append("/");
                path.Append("InutNFe");
                path.Append("/");
                path.Append(cnpjEmit);
            }
            else if (typeXml == EnumXmlType.CFe)
            {
                path.Append("XML/CFe/");
                path.Append(clientCnpj);
                path.Append("/");
                path.Append(cnpjEmit);
            }
            else
            {
                path.Append("XML/");
                path.Append(clientCnpj);
                path.Append("/");
                if(typeXml == EnumXmlType.CTe)
                {
                    // For CTe this destination placeholder text is written without its space in
                    // the S3 key, so a lookup must use the joined form to find the file.
                    if(cnpjDest == "Sem Destinatário")
                    {
                        cnpjDest = "SemDestinatário";
                    }
                }
                path.Append(cnpjDest);

            }

            path.Append("/");

            path.Append(yearEmission.ToString());

            path.Append("/");

            path.Append(monthEmission.ToString());

            path.Append("/");

            if (typeXml != EnumXmlType.NFeInutilizada)
            {
                path.Append(dayEmission.ToString());
                path.Append("/");
            }

            path.Append(xmlKey);
            path.Append(".xml");

            return path.ToString();
        }

        /// <summary>
        /// Builds the local relative path, with backslash separators and the month written as a
        /// name. Example with fileName "K", month 3 and destination "D": NfeEmitNfeDest gives
        /// "{year}\Março\D\K.xml", NfeDestNfeEmit gives "D\{year}\Março\K.xml", and AllTheSame
        /// gives just "K.xml". The two Rem orders use the emitter CNPJ, and any other order returns
        /// an empty string.
        /// </summary>
        public string XmlWhereToSave(string clientCnpj, string CNPJemit, string CNPJdest, int yearEmission,
            int monthEmission, int dayEmission, string fileName, EnumXmlType typeXml, EnumXMLOrderTypes enumOrder)
        {
            string local = "";
            string barra = "\\";
            string path = "";

            path = fileName + ".xml";

            if (enumOrder == EnumXMLOrderTypes.AllTheSame)
            {
                return local + path;
            }
            else if (enumOrder == EnumXMLOrderTypes.NfeEmitNfeDest)
            {
                return local + yearEmission + barra + MonthsFormatName(monthEmission.ToString(), false) +
                    barra + CNPJdest + barra + path;
            }

            else if (enumOrder == EnumXMLOrderTypes.NfeEmitNfeRem)
            {
                return local + yearEmission + barra + MonthsFormatName(monthEmission.ToString(), false) +
                    barra + CNPJemit + barra + path;
            }
            else if (enumOrder == EnumXMLOrderTypes.NfeDestNfeEmit)
            {
                return local + CNPJdest + barra + yearEmission + barra +
                    MonthsFormatName(monthEmission.ToString(), false) + barra + path;
            }
            else if (enumOrder == EnumXMLOrderTypes.NfeRemNfeEmit)
            {
                return local + CNPJemit + barra + yearEmission + barra +
                    MonthsFormatName(monthEmission.ToString(), false) + barra + path;
            }
            return string.Empty;
        }

        /// <summary>
        /// Same scheme as XmlWhereToSave, with four more orders. CTeRemCTeEmit and CTeTomCTeEmit
        /// put a CNPJrem or CNPJtom folder after year and month. CTeEmitCTeTom starts with the
        /// CNPJrem folder and CTeRemCTeTom with the CNPJtom folder. Unlisted orders return an empty
        /// string, which the callers use to drop the document.
        /// </summary>
        public string XmlWhereCTeToSave(string clientCnpj, string CNPJemit, string CNPJdest, string CNPJrem, string CNPJtom,
            int yearEmission, int monthEmission, int dayEmission, string xmlKey, EnumXmlType typeXml, EnumXMLOrderTypes enumOrder)
        {
            string local = "";
            string barra = "\\";
            string path = "";

            path = xmlKey + ".xml";

            if (enumOrder == EnumXMLOrderTypes.AllTheSame)
            {
                return local + path;
            }
            else if (enumOrder == EnumXMLOrderTypes.NfeEmitNfeDest)
            {
                return local + yearEmission + barra + MonthsFormatName(monthEmission.ToString(), false) +
                    barra + CNPJdest + barra + path;
            }
            else if (enumOrder == EnumXMLOrderTypes.NfeEmitNfeRem)
            {
                return local + yearEmission + barra + MonthsFormatName(monthEmission.ToString(), false) + barra + CNPJemit + barra + path;
            }
            else if (enumOrder == EnumXMLOrderTypes.NfeDestNfeEmit)
            {
                return local + CNPJdest + barra + yearEmission + barra + MonthsFormatName(monthEmission.ToString(), false) + barra + path;
            }
            else if (enumOrder == EnumXMLOrderTypes.NfeRemNfeEmit)
            {
                return local + CNPJemit + barra + yearEmission + barra + MonthsFormatName(monthEmission.ToString(), false) + barra + path;
            }
            else if (enumOrder == EnumXMLOrderTypes.CTeRemCTeEmit)
            {
                return local + yearEmission + barra + MonthsFormatName(monthEmission.ToString(), false) + barra + CNPJrem + barra + path;
            }
            else if (enumOrder == EnumXMLOrderTypes.CTeTomCTeEmit)
            {
                return local + yearEmission + barra + MonthsFormatName(monthEmission.ToString(), false) + barra + CNPJtom + barra + path;
            }
            else if (enumOrder == EnumXMLOrderTypes.CTeEmitCTeTom)
            {
                return local + CNPJrem + barra + yearEmission + barra + MonthsFormatName(monthEmission.ToString(), false) + barra + path;
            }
            else if (enumOrder == EnumXMLOrderTypes.CTeRemCTeTom)
            {
                return local + CNPJtom + barra + yearEmission + barra + MonthsFormatName(monthEmission.ToString(), false) + barra + path;
            }
            return string.Empty;
        }

        #region Download Counting

        /// <summary>
        /// Records one download per XML key in the XmlDownloadCount collection. The upsert on _id
        /// means a repeated download of the same key overwrites the stored attempts, date,
        /// certificate and customer instead of adding a record. If the write fails, an empty file
        /// named {xmlKey}.txt is created in the folder given by the XmlDownloadCountMongoDB app
        /// setting, and the folder is created when missing. Failures there are swallowed, so the
        /// method never throws.
        /// </summary>
        public void CountingNFeDownloadMongoDb(string cnpjClient, string certCnpj, string xmlKey, int countAttempts, int isFromFazendaSp, int customerId)
        {
            try
            {
                var mongoCollection = MongoDbServer.GetDatabase(cnpjClient).GetCollection<XmlDownloadCount>(typeof(XmlDownloadCount).Name);

                // Setting _id to xmlKey matches the query value, so a document inserted through
                // the upsert gets the same _id. Date is DateTime.Now, the local clock time, and it
                // is the field the download listings sort on.
                var update = Update.Set("_id", xmlKey)
                    .Set("CertCNPJ", certCnpj)
                    .Set("CaptchaAttempts", countAttempts)
                    .Set("Date", DateTime.Now)
                    .Set("FromSP", isFromFazendaSp)
                    .Set("CustomerId", customerId)
                    .Set("XmlKey", xmlKey);

                var query = Query.EQ("_id", xmlKey);
                mongoCollection.Update(query, update, UpdateFlags.Upsert);
            }
            catch (Exception)
            {
                try
                {
                    var folderPath = ConfigurationManager.AppSettings["XmlDownloadCountMongoDB"];

                    if (!System.IO.Directory.Exists(folderPath))
                    {
                        System.IO.Directory.CreateDirectory(folderPath);
                    }
                    System.IO.File.WriteAllText(System.IO.Path.Combine(folderPath, xmlKey + ".txt"), "");
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Formats the year-month stored in the index collections, without zero padding: month 3
        /// gives "{year}-3". ObjectListCNPJ matches Date against year + "-" + month, so it must
        /// receive the month in the same form.
        /// </summary>
        private string DateFormatMongoDBSearch(DateTime date)
        {
            string _ano = date.Year.ToString();
            string _mes = date.Month.ToString();
            return _ano + "-" + _mes;
        }

        #endregion

        /// <summary>
        /// Maps a document type to its collection name: the class name for NFe, CTe, NFSe and CFe,
        /// and fixed names for NFCe and NFeInutilizada. For Events it returns the parent document's
        /// collection, picked from the key; xmlKey is read only in that branch. Other types, such
        /// as Indefined, return null.
        /// </summary>
        private string TypeObject(EnumXmlType XmlType, string xmlKey = "")
        {
            if (XmlType == EnumXmlType.NFe)
                return typeof(NFe).Name;
            else if (XmlType == EnumXmlType.CTe)
                return typeof(CTe).Name;
            else if (XmlType == EnumXmlType.NFSe)
                return typeof(NFSe).Name;
            else if (XmlType == EnumXmlType.NFCe)
                return "NFCe";
            else if (XmlType == EnumXmlType.CFe)
                return typeof(CFe).Name;
            else if (XmlType == EnumXmlType.NFeInutilizada)
                return "NFeInut";
            else if (XmlType == EnumXmlType.Events)
            {
                // The key checks run in this order. The CTe and CFe tests return false for keys
                // under 44 characters, and the NFCe test then needs at least 22 characters or it
                // throws.
                if (XmlKeyIsFromCTe(xmlKey))
                {
                    return typeof(CTe).Name;
                }
                else if (XmlKeyIsFromCFe(xmlKey))
                {
                    return typeof(CFe).Name;
                }
                else if (this.ReturnTypeNFCeXml(xmlKey))
                {
                    return "NFCe";
                }
                else
                {
                    return typeof(NFe).Name;
                }
            }
            return null;
        }

        /// <summary>
        /// Retorna o formato da NFe
        /// </summary>
        /// <param name="key">A key key[20] == '65' is NFCe</param>
        /// <returns></returns>
        private bool ReturnTypeNFCeXml(string key)
        {
            // There is no length check here: a key under 22 characters throws
            // ArgumentOutOfRangeException and a null key throws NullReferenceException. The doc
            // comment's key[20] means the two characters starting at index 20.
            if (key.Substring(20, 2) == "65")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Retrona se a chave do xml é um CTe
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static bool XmlKeyIsFromCTe(string xmlKey)
        {
            // Needs at least 44 characters and "57" in the two characters starting at index 20.
            // Null, empty or shorter keys return false without throwing.
            if (!string.IsNullOrEmpty(xmlKey) && xmlKey.Length >= 44 && xmlKey.Substring(20, 2) == "57")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Retrona se a chave do xml é um CFe
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public static bool XmlKeyIsFromCFe(string xmlKey)
        {
            // Same length guard as XmlKeyIsFromCTe; then "59" at index 20 marks the key as CFe.
            if (string.IsNullOrEmpty(xmlKey) || xmlKey.Length < 44)
            {
                return false;
            }
            return xmlKey.Substring(20, 2) == "59";
        }

        /// <summary>
        /// Integer code that UpsertXml stores as TableIndex.Type and that FormatTableIndex appends
        /// to the index _id. Types without a case, such as Events, get 0.
        /// </summary>
        private int TypeObjectInteger(EnumXmlType XmlType)
        {
            if (XmlType == EnumXmlType.NFe)
                return 1;
            else if (XmlType == EnumXmlType.CTe)
                return 2;
            else if (XmlType == EnumXmlType.NFSe)
                return 3;
            else if (XmlType == EnumXmlType.NFCe)
                return 4;
            else if (XmlType == EnumXmlType.CFe)
                return 5;
            else if (XmlType == EnumXmlType.NFeInutilizada)
                return 7;

            return 0;
        }

        /// <summary>
        /// Builds the strict JSON filter used by QueringDBForDownload. A comma is written only when
        /// a clause precedes it, which is when the length is above 1 and so more than the opening
        /// brace. Example: month "3", emitter "9" and days 1 to 15 give
        /// {"MonthEmission":3,"CnpjEmit":"9","DayEmission": { $gte: 1, $lte: 15}}.
        /// </summary>
        private string selectExpression(string year, string month, string cnpjEmit, string cnpjDest, string cnpjRem, string cnpjTom, int dayFrom, int dayTo)
        {
            string query = "{";
            if (!string.IsNullOrEmpty(year))
            {
                query = query + "\"YearEmission\":" + Convert.ToInt32(year);
            }
            if (!string.IsNullOrEmpty(month))
            {
                if (query.Length > 1)
                {
                    query = query + ",";
                }
                query = query + "\"MonthEmission\":" + Convert.ToInt32(month);
            }
            if (!string.IsNullOrEmpty(cnpjEmit))
            {
                if (query.Length > 1)
                {
                    query = query + ",";
                }
                query = query + "\"CnpjEmit\":" + "\"" + EscapeQueryValue(cnpjEmit) + "\"";
            }
            if (!string.IsNullOrEmpty(cnpjDest))
            {
                if (query.Length > 1)
                {
                    query = query + ",";
                }
                query = query + "\"CnpjDest\":" + "\"" + EscapeQueryValue(cnpjDest) + "\"";
            }
            if (!string.IsNullOrEmpty(cnpjRem))
            {
                if (query.Length > 1)
                {
                    query = query + ",";
                }
                query = query + "\"CnpjRem\":" + "\"" + EscapeQueryValue(cnpjRem) + "\"";
            }
            if (!string.IsNullOrEmpty(cnpjTom))
            {
                if (query.Length > 1)
                {
                    query = query + ",";
                }
                query = query + "\"CnpjTom\":" + "\"" + EscapeQueryValue(cnpjTom) + "\"";
            }
            // The day range applies only when both bounds are positive. A zero on either side
            // drops it, so a search with a single bound is not possible here.
            if (dayFrom > 0 && dayTo > 0)
            {
                if (query.Length > 1)
                {
                    query = query + ",";
                }
                query = query + "\"DayEmission\": { $gte: " + dayFrom + ", $lte: " + dayTo + "}";
            }
            query = query + "}";
            return query;
        }

        #endregion

        /// <summary>
        /// Lists the NFe numbers missing between the lowest and highest number of one emitter
        /// within the period. After the restriction check, MountQueryStr selects by emitter and
        /// date; the results are then re-checked against the dates in memory, sorted, and compared
        /// with the full run of integers. totalNfes is the number of documents found, duplicates
        /// included.
        /// </summary>
        public IEnumerable<int> MissingNFes(string cnpjClient, DateTime iniDt, DateTime finalDt, string cnpjEmit, out int totalNfes, out string status)
        {
            status = string.Empty;
            IEnumerable<int> notFoundFromRange = new List<int>();
            totalNfes = 0;

            // CNPJAllowed needs an exact entry in the restriction list. An eight-character entry
            // that XmlIsAllow would accept by containment therefore does not allow the emitter
            // here.
            if (!this.CNPJAllowed(cnpjEmit))
            {
                status = "Você não é permitido listar NF-es desse CNPJ específico.";
                return notFoundFromRange;
            }

            var nfesCollect = MongoDbServer.GetDatabase(cnpjClient).GetCollection<NFe>(typeof(NFe).Name);
            var queryMongo = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(MountQueryStr(iniDt, finalDt, cnpjEmit)));
            var nfes = nfesCollect.Find(queryMongo);
            // Any() runs the query once and the Where below enumerates the cursor again, so the
            // server is queried twice.
            if (!nfes.Any())
            {
                return notFoundFromRange;
            }

            // If every result falls outside the in-memory date check, "all" is empty and sortedNumbers[0]
            // throws.
            var nfRange = nfes.Where(i => i.EmissionDate >= iniDt && i.EmissionDate <= finalDt).Select(i => i.NumNFe);
            //get all NFe from month
            //Assuming that the user exports the month's xml and asks for the missing ones. If this can't be considered we need a way to know what xmls
            var all = nfRange as IList<int> ?? nfRange.ToList();
            totalNfes = all.Count();

            //getting all the nfes
            var sortedNumbers = all.OrderBy(x => x).ToList();

            var from = sortedNumbers[0];
            // Enumerable.Range(from, max − from) yields from through max − 1. Max itself is always
            // in the list, so the result is every gap. Example: numbers 3, 4 and 7 give Range(3,
            // 4) = 3, 4, 5, 6, and Except leaves 5 and 6.
            var to = sortedNumbers[all.Count() - 1] - from;

            // Except is deferred and removes duplicates, so the gaps are computed only when the
            // caller enumerates the result.
            notFoundFromRange = Enumerable.Range(from, to).Except(sortedNumbers);

            return notFoundFromRange;
        }
        /// <summary>
        /// NFCe version of MissingNFes: the same checks and arithmetic, reading the NFCe collection
        /// through the NFe class.
        /// </summary>
        public IEnumerable<int> MissingNFCes(string cnpjClient, DateTime iniDt, DateTime finalDt, string cnpjEmit, out int totalNfces, out string status)
        {
            status = string.Empty;
            IEnumerable<int> notFoundFromRange = new List<int>();
            totalNfces = 0;

            if (!this.CNPJAllowed(cnpjEmit))
            {
                status = "Você não é permitido listar NFC-es desse CNPJ específico.";
                return notFoundFromRange;
            }

            var nfcesCollect = MongoDbServer.GetDatabase(cnpjClient).GetCollection<NFe>("NFCe");
            var queryMongo = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(MountQueryStr(iniDt, finalDt, cnpjEmit)));
            var nfces = nfcesCollect.Find(queryMongo);
            if (!nfces.Any())
            {
                return notFoundFromRange;
            }

            var nfRange = nfces.Where(i => i.EmissionDate >= iniDt && i.EmissionDate <= finalDt).Select(i => i.NumNFe);
            //get all NFe from month
            //Assuming that the user exports the month's xml and asks for the missing ones. If this can't be considered we need a way to know what xmls
            var all = nfRange as IList<int> ?? nfRange.ToList();
            totalNfces = all.Count();
            all = all.OrderBy(x => x).ToList();

            var from = all[0];
            var to = all[all.Count() - 1] - from;

            notFoundFromRange = Enumerable.Range(from, to).Except(all);

            return notFoundFromRange;
        }
        /// <summary>
        /// CFe version: the numbers come from NumCFe, and unlike the NFe methods no in-memory date
        /// re-check follows the query.
        /// </summary>
        public IEnumerable<int> MissingCFes(string cnpjClient, DateTime iniDt, DateTime finalDt, string cnpjEmit, out int totalNfes, out string status)
        {
            status = string.Empty;
            IEnumerable<int> notFoundFromRange = new List<int>();
            totalNfes = 0;

            if (!this.CNPJAllowed(cnpjEmit))
            {
                status = "Você não tem permissão para listar CF-es desse CNPJ específico.";
                return notFoundFromRange;
            }

            var nfesCollect = MongoDbServer.GetDatabase(cnpjClient).GetCollection<CFe>(typeof(CFe).Name);
            var queryMongo = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(MountQueryStr(iniDt, finalDt, cnpjEmit)));
            var nfes = nfesCollect.Find(queryMongo);

            if (!nfes.Any())
            {
                return notFoundFromRange;
            }

            var nfRange = nfes.Select(i => i.NumCFe);
            //get all NFe from month
            //Assuming that the user exports the month's xml and asks for the missing ones. If this can't be considered we need a way to know what xmls
            var all = nfRange as IList<int> ?? nfRange.ToList();
            totalNfes = all.Count();

            //getting all the nfes
            all = all.OrderBy(i => i).ToList();

            var from = all[0];
            // totalNfes equals the list length here, so this is the highest number minus the
            // lowest.
            var to = all[totalNfes - 1] - from;
            //Find all the difference betwen all the xmls and the missing xmls
            notFoundFromRange = Enumerable.Range(from, to).Except(all);

            return notFoundFromRange;
        }

        /// <summary>
        /// NFSe version of MissingNFes over the NFSe collection, using NumNFe as the number.
        /// </summary>
        public IEnumerable<int> MissingNfse(string cnpjClient, DateTime iniDt, DateTime finalDt, string cnpjEmit, out int totalNfes, out string status)
        {
            status = string.Empty;
            IEnumerable<int> notFoundFromRange = new List<int>();
            totalNfes = 0;

            if (!this.CNPJAllowed(cnpjEmit))
            {
                status = "Você não tem permissão para listar NFS-es desse CNPJ específico.";
                return notFoundFromRange;
            }

            var nfesCollect = MongoDbServer.GetDatabase(cnpjClient).GetCollection<NFSe>(typeof(NFSe).Name);
            var queryMongo = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(MountQueryStr(iniDt, finalDt, cnpjEmit)));
            var nfes = nfesCollect.Find(queryMongo);
            if (!nfes.Any())
            {
                return notFoundFromRange;
            }

            var nfRange = nfes.Where(i => i.EmissionDate >= iniDt && i.EmissionDate <= finalDt).Select(i => i.NumNFe);
            //get all NFe from month
            //Assuming that the user exports the month's xml and asks for the missing ones. If this can't be considered we need a way to know what xmls
            var all = nfRange as IList<int> ?? nfRange.ToList();
            totalNfes = all.Count();

            //getting all the nfes
            var sortedNumbers = all.OrderBy(i => i).ToList();

            var from = sortedNumbers[0];
            var to = sortedNumbers[all.Count() - 1] - from;

            notFoundFromRange = Enumerable.Range(from, to).Except(sortedNumbers);

            return notFoundFromRange;
        }

        /// <summary>
        /// Builds the shell-syntax filter for the missing-number methods: the trimmed, escaped
        /// emitter plus an EmissionDate range from the start of iniDt's day to the last millisecond
        /// of finalDt's day. Only the date part of each argument is used, so their time of day is
        /// ignored. cnpjEmit must not be null, since Trim is called on it.
        /// </summary>
        private static string MountQueryStr(DateTime iniDt, DateTime finalDt, string cnpjEmit)
        {
            var iniDateStr = iniDt.ToString("yyyy-MM-dd") + "T00:00:00.000+0000";
            var finalDateStr = finalDt.ToString("yyyy-MM-dd") + "T23:59:59.999";

            var sb = new StringBuilder();
            sb.Append("{CnpjEmit: {$eq: '" + EscapeQueryValue(cnpjEmit.Trim()) + "'}, " +
                      "$and:[{EmissionDate: {$gte: ISODate('" + iniDateStr + "')}}, {EmissionDate: " +
                      "{$lte: ISODate('" + finalDateStr + "')}}]}");

            return sb.ToString();
        }

        #region Relatório de emissão de empresas

        /// <summary>
        /// Reads the NFe documents that match querySearch plus the restriction list and folds them
        /// into one row per company: per destination when buyers is true, otherwise per emitter.
        /// </summary>
        public List<AWSHelper.SimpleDB.CompanyToReport> CompanyReportQueryMongoDB(string CnpjClient, string querySearch,
           out bool truncated, string nextToken, out string nextTokenReturn, bool buyers, bool quantity)
        {
            var companyToReport = CompanyReportMongoDB(CnpjClient, querySearch, out truncated, nextToken, out nextTokenReturn, false);

            //method more agile
            return CreateListMongoDB(companyToReport, buyers, quantity);
        }

        /// <summary>
        /// Reads the same NFe rows as CompanyReportQueryMongoDB and splits them, per emission date,
        /// into outgoing and incoming totals for cnpj.
        /// </summary>
        public List<AWSHelper.SimpleDB.CompanyToReport> CompanyReportQueryCompareMongoDB(string CnpjClient, string querySearch,
           out bool truncated, string nextToken, out string nextTokenReturn, string cnpj)
        {
            var companyToReport = CompanyReportMongoDB(CnpjClient, querySearch, out truncated, nextToken, out nextTokenReturn, true);

            return CreateListCompareReportMongoDB(companyToReport, cnpj);
        }

        /// <summary>
        /// Query realizada pelo GetReportCompany do webservices
        /// Nesse método o xml em NFe.cs da private get; só é executado quando esse atributo é chama-lo.
        /// Devido a quantidade de NFe por minuto que a GetReportCompany realiza,
        /// se a query em SimpleDB fosser em série ou thread com limite de 512Mb agregados (que é o caso do core do GetReportCompany)
        /// a aplicação explode pela quantidade de memória usada (xml das nfe's).
        /// Com a private get os xmls são inicializados sob demanda, ou seja, conforme a necessidade.
        /// Isso evita consumo memória + cálculos desnecessários pois os xmls que não são usados nem são carregados pela aplicação.
        /// </summary>
        /// <param name="querySearch"></param>
        /// <param name="truncated"></param>
        /// <param name="nextToken"></param>
        /// <param name="nextTokenReturn"></param>
        /// <returns></returns>
        private List<AWSHelper.SimpleDB.CompanyToReport> CompanyReportMongoDB(string CnpjClient, string querySearch, out bool truncated,
            string nextToken, out string nextTokenReturn, bool comparer)
        {
            var compReport = new List<AWSHelper.SimpleDB.CompanyToReport>();

            var mongoCollection = MongoDbServer.GetDatabase(CnpjClient).GetCollection<XmlLib.NFe.NFe>("NFe");

            // Tag XmlKey has the number of the NFe, this tag was not inserted because the total size of the NFe field was too big.
            // So this "query string" can not have the the XmlKey and need the total size in number in this param.

            var limitMongoDB = 300;
            // The page offset comes from the token: 300 × (token + 1) − 300, which is 300 × token,
            // so token "2" gives 600. The offset is used only by the truncation test below.
            var limitSkipMongoDB = 0;
            if (!string.IsNullOrEmpty(nextToken))
            {
                limitSkipMongoDB = limitMongoDB * (Convert.ToInt32(nextToken) + 1) - limitMongoDB;
            }

            #region Cnpjs Restritos (filtro no mongo tb)
            // querySearch must be a JSON filter document; BsonSerializer throws on malformed text.
            var queryMongo1 = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(querySearch));
            var queryRestricts = this.QueryRestrictsCNPJs(EnumXmlType.Indefined);

            IMongoQuery queryMongo;
            if (queryRestricts == null)
                queryMongo = queryMongo1;
            else
                queryMongo = Query.And(queryMongo1, queryRestricts);
            #endregion

            // Every matching document is converted, because FindAs here applies no skip or limit.
            foreach (XmlLib.NFe.NFe xml in mongoCollection.FindAs<XmlLib.NFe.NFe>(queryMongo))
            {
                compReport.Add(ConvertMongoDBToReport(xml));
            }

            // Count() has no filter here, so totalCount is the size of the whole NFe collection,
            // not of the match.
            long totalCount = mongoCollection.Count();

            // A next token is produced only when exactly 300 rows were read and the offset is more
            // than 300 below the collection size. Example: token "1" gives offset 300, and with
            // 300 rows and 1000 documents the returned token is "2".
            if (compReport.Count() == limitMongoDB && limitSkipMongoDB < totalCount - limitMongoDB)
            {
                nextTokenReturn = Convert.ToString((limitSkipMongoDB / 300) + 1);
                truncated = true;
            }
            else
            {

                nextToken = string.Empty;
                nextTokenReturn = string.Empty;
                truncated = false;
            }

            return compReport;
        }

        /// <summary>
        /// Groups the report rows by destination or emitter and sums each group's ValorNFe. It
        /// returns each group's first row, carrying the total in ValueReport and the row count in
        /// NumOfNF.
        /// </summary>
        private List<AWSHelper.SimpleDB.CompanyToReport> CreateListMongoDB(List<AWSHelper.SimpleDB.CompanyToReport> compReport, bool buyers, bool quantity)
        {
            IEnumerable<IGrouping<string, AWSHelper.SimpleDB.CompanyToReport>> groupByCompanies = null;
            if (buyers)
            {
                groupByCompanies = from i in compReport
                                   group i by i.CNPJdest;
            }
            else
            {
                groupByCompanies = from i in compReport
                                   group i by i.CNPJemit;
            }

            var companyToReports = new List<AWSHelper.SimpleDB.CompanyToReport>();

            foreach (var g in groupByCompanies)
            {
                var count = g.Count();

                IEnumerable<AWSHelper.SimpleDB.CompanyToReport> companyReport = null;
                if (buyers)
                {
                    companyReport = from i in g
                                    where i.CNPJdest == g.Key
                                    select i;
                }
                else
                {
                    companyReport = from i in g
                                    where i.CNPJemit == g.Key
                                    select i;
                }

                // ValorNFe is text. It is parsed with a copy of the invariant culture whose
                // decimal separator is ',', so "12,5" reads as 12.5.
                var ci = (CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
                ci.NumberFormat.NumberDecimalSeparator = ",";
                var valueReport = companyReport.Sum(i => Convert.ToDecimal(i.ValorNFe, ci));
                // The first row of the group is reused as the aggregate. Its NumOfNF, which
                // ConvertMongoDBToReport filled with the invoice number, is replaced by the group
                // size, and because it is the same object the row changes in compReport too.
                var aggregatedReport = companyReport.First();

                aggregatedReport.ValueReport = valueReport;
                aggregatedReport.NumOfNF = count;

                companyToReports.Add(aggregatedReport);
            }

            if (quantity)
            {
                companyToReports.OrderBy(i => i.ValueReport);
            }
            else
            {
                companyToReports.OrderBy(i => i.ValorNFe);
            }

            return companyToReports;

        }

        /// <summary>
        /// Groups rows by their short date string. For each date it emits up to two aggregated rows
        /// for cnpj: one marked "Saída" for the rows it emitted and one marked "Entrada" for the
        /// rows it received. Values are parsed with Convert.ToDecimal under the current culture,
        /// unlike CreateListMongoDB.
        /// </summary>
        private List<AWSHelper.SimpleDB.CompanyToReport> CreateListCompareReportMongoDB(List<AWSHelper.SimpleDB.CompanyToReport> compReport, string cnpj)
        {
            var groupByDate = (from i in compReport
                               group i by i.DataEmissao);

            //Depois tenho que ordenar
            var candidatesReports = new List<AWSHelper.SimpleDB.CompanyToReport>();

            //Create emission list

            foreach (var g in groupByDate)
            {

                var companyReportEmit = from i in g
                                        where i.CNPJemit == cnpj
                                        select i;

                if (companyReportEmit != null)
                {
                    var valueReportEmit = companyReportEmit.Sum(i => Convert.ToDecimal(i.ValorNFe));
                    var countReportEmit = companyReportEmit.Count();
                    if (countReportEmit > 0)
                    {
                        var aggregatedReport = companyReportEmit.First();

                        aggregatedReport.ValueReport = valueReportEmit;
                        aggregatedReport.NumOfNF = countReportEmit;
                        aggregatedReport.TipoDeEmissao = "Saída";

                        candidatesReports.Add(aggregatedReport);
                    }

                }

                // Incoming rows: the same date group filtered by destination, with the first
                // matching row reused as the aggregate.
                var companyReport = from i in g
                                    where i.CNPJdest == cnpj
                                    select i;

                var valueReport = companyReport.Sum(i => Convert.ToDecimal(i.ValorNFe));
                var count = companyReport.Count();
                if (count > 0)
                {
                    var aggregatedReport = companyReport.First();

                    aggregatedReport.ValueReport = valueReport;
                    aggregatedReport.NumOfNF = count;
                    aggregatedReport.TipoDeEmissao = "Entrada";

                    candidatesReports.Add(aggregatedReport);
                }


            }

            candidatesReports.OrderBy(i => i.TipoDeEmissao).ThenBy(i => i.DataEmissao);

            return candidatesReports;
        }

        /// <summary>
        /// Maps one NFe document to a report row. DataEmissao uses ToShortDateString and ValorNFe
        /// uses Value.ToString(), both in the current culture; the date string is the grouping key
        /// of the comparison report. NumOfNF starts as the invoice number and is replaced by counts
        /// during aggregation.
        /// </summary>
        private AWSHelper.SimpleDB.CompanyToReport ConvertMongoDBToReport(XmlLib.NFe.NFe xmlNfe)
        {
            var converted = new AWSHelper.SimpleDB.CompanyToReport()
            {
                CNPJdest = xmlNfe.CnpjDest,
                CNPJemit = xmlNfe.CnpjEmit,
                DataEmissao = xmlNfe.EmissionDate.ToShortDateString(),
                NomeFantasiaDest = xmlNfe.FantasyNameDest,
                NomeFantasiaEmit = xmlNfe.FantasyNameEmit,
                RazaoSocialDest = xmlNfe.CompanyNameDest,
                RazaoSocialEmit = xmlNfe.CompanyNameEmit,
                ValorNFe = xmlNfe.Value.ToString(),
                NumOfNF = xmlNfe.NumNFe
            };

            return converted;
        }

        #endregion

        /// <summary>
        /// Returns the values of the next tree level for the download screen. A CNPJ attribute
        /// lists CNPJs through ObjectListCNPJ, paged by marker. Any other attribute lists years
        /// ("AnoEmissao") or months through ObjectListDate, unpaged and with nextMarker empty.
        /// </summary>
        public List<string> ObjectList(string cnpjClient, string year, string month, string cnpjEmit, string cnpjDest, string cnpjSearch,
            string attrName, EnumXMLOrderTypes enumTypeXML, EnumXmlType typeXml, bool enableTruncated, string marker, out string nextMarker)
        {
            nextMarker = string.Empty;
            if (attrName == "CNPJemit" || attrName == "CNPJdest")
            {
                return this.ObjectListCNPJ(cnpjClient, year, month, cnpjSearch, marker, enumTypeXML, typeXml, out nextMarker);
            }
            else
            {
                // attrName can't be "CNPJemit" in this branch, so only a non-empty cnpjEmit
                // selects the emitter. Otherwise the destination is used, even when it is empty.
                if (!string.IsNullOrEmpty(cnpjEmit) || attrName == "CNPJemit")
                    cnpjSearch = cnpjEmit;
                else
                    cnpjSearch = cnpjDest;
                return this.ObjectListDate(cnpjClient, year, cnpjSearch, attrName == "AnoEmissao", enumTypeXML, typeXml);
            }
        }

        /// <summary>
        /// CTe version of ObjectList that adds the CNPJrem and CNPJtom attributes.
        /// </summary>
        public List<string> ObjectCTeList(string cnpjClient, string year, string month, string cnpjEmit, string cnpjDest,
            string cnpjRem, string cnpjTom, string cnpjSearch, string attrName, EnumXMLOrderTypes enumTypeXML, EnumXmlType typeXml,
            bool enableTruncated, string marker, out string nextMarker)
        {
            nextMarker = string.Empty;
            if (attrName == "CNPJemit" || attrName == "CNPJdest" || attrName == "CNPJrem" || attrName == "CNPJtom")
            {
                return this.ObjectListCNPJ(cnpjClient, year, month, cnpjSearch, marker, enumTypeXML, typeXml, out nextMarker);
            }
            else
            {
                // The attribute tests can't match here, since the CNPJ attributes took the branch
                // above. The first non-empty of emitter, rem and tom is used, else the
                // destination.
                if (!string.IsNullOrEmpty(cnpjEmit) || attrName == "CNPJemit")
                    cnpjSearch = cnpjEmit;
                else if (!string.IsNullOrEmpty(cnpjRem) || attrName == "CNPJrem")
                    cnpjSearch = cnpjRem;
                else if (!string.IsNullOrEmpty(cnpjTom) || attrName == "CNPJtom")
                    cnpjSearch = cnpjTom;
                else
                    cnpjSearch = cnpjDest;
                return this.ObjectListDate(cnpjClient, year, cnpjSearch, attrName == "AnoEmissao", enumTypeXML, typeXml);
            }
        }

        /// <summary>
        /// Plain form with no custom search text.
        /// </summary>
        public List<T> QueringDbAll<T>(string cnpjClient, string cnpjDest, string cnpjEmit, string month, string year, out bool truncated,
            bool MoreResults, EnumXMLOrderTypes xmlOrder, EnumXmlType typeXml, string nextToken, out string nextTokenReturn)
        {
            return this.QueringDbAll<T>(cnpjClient, cnpjDest, cnpjEmit, month, year, out truncated, MoreResults, xmlOrder, typeXml, nextToken, out nextTokenReturn, false, string.Empty);
        }
        /// <summary>
        /// Returns one page of documents from the collection named after the enum value
        /// (typeXml.ToString()). The filter is either built from year, month and the destination or
        /// emitter, depending on the order, or parsed from querySearch, and the restriction clauses
        /// are ANDed in. A full page yields the next page token and sets truncated.
        /// </summary>
        public List<T> QueringDbAll<T>(string cnpjClient, string cnpjDest, string cnpjEmit, string month, string year, out bool truncated,
            bool moreResults, EnumXMLOrderTypes xmlOrder, EnumXmlType typeXml, string nextToken, out string nextTokenReturn, bool isQuerySearch, string querySearch)
        {
            nextTokenReturn = string.Empty;
            truncated = false;
            List<T> xmls = new List<T>();

            string typeObj = typeXml.ToString();
            var _year = 0;
            // A missing year or month becomes 0, which still goes into the Query.EQ clauses below.
            if (!string.IsNullOrEmpty(year))
            {
                _year = Convert.ToInt32(year);
            }
            var _month = 0;
            if (!string.IsNullOrEmpty(month))
            {
                _month = Convert.ToInt32(month);
            }

            // A non-empty querySearch switches to search mode whatever isQuerySearch was.
            if (!string.IsNullOrEmpty(querySearch))
            {
                isQuerySearch = true;
            }
            var mongoDBCollec = MongoDbServer.GetDatabase(cnpjClient).GetCollection<T>(typeObj);

            // LimitSkip is instance state. It is reset here and then set from the token, e.g.
            // token "2" with a Limit of 100 skips 200 documents.
            LimitSkip = 0;
            if (!string.IsNullOrEmpty(nextToken))
            {
                LimitSkip = this.Limit * Convert.ToInt32(nextToken);
            }

            var queryRestricts = QueryRestrictsCNPJs(typeXml);
            IMongoQuery queryMongo = null;
            if (!isQuerySearch)
            {
                if (xmlOrder == EnumXMLOrderTypes.NfeEmitNfeDest || xmlOrder == EnumXMLOrderTypes.NfeDestNfeEmit)
                {
                    if (queryRestricts == null)
                    {
                        queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            Query.EQ("MonthEmission", _month),
                            Query.EQ("CnpjDest", cnpjDest));
                    }
                    else
                    {
                        queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            Query.EQ("MonthEmission", _month),
                            Query.EQ("CnpjDest", cnpjDest),
                            queryRestricts);
                    }
                }
                else if (xmlOrder == EnumXMLOrderTypes.NfeEmitNfeRem || xmlOrder == EnumXMLOrderTypes.NfeRemNfeEmit)
                {
                    if (queryRestricts == null)
                    {
                        queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            Query.EQ("MonthEmission", _month),
                            Query.EQ("CnpjEmit", cnpjEmit));
                    }
                    else
                    {
                        queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            Query.EQ("MonthEmission", _month),
                            Query.EQ("CnpjEmit", cnpjEmit),
                            queryRestricts);
                    }
                }
                else
                {
                    // Orders other than the four NFe orders filter by year only, ignoring month
                    // and CNPJs.
                    if (queryRestricts == null)
                    {
                        queryMongo = Query.And(
                            Query.EQ("YearEmission", _year)
                            );
                    }
                    else
                    {
                        queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            queryRestricts
                            );
                    }
                }
                xmls = mongoDBCollec.Find(queryMongo).SetSkip(LimitSkip).SetLimit(Limit).ToList();
                // Only a full page produces a token: a skip of 200 with Limit 100 gives "3". When
                // the last page is exactly full, the next request returns an empty list.
                if (xmls.Count == Limit)
                {
                    nextTokenReturn = ((LimitSkip / Limit) + 1).ToString();
                }
            }
            else
            {

                var queryMongo1 = new QueryDocument(BsonSerializer.Deserialize<BsonDocument>(querySearch));

                if (queryRestricts == null)
                    queryMongo = queryMongo1;
                else
                    queryMongo = Query.And(queryMongo1, queryRestricts);

                xmls = mongoDBCollec.Find(queryMongo).SetSkip(LimitSkip).SetLimit(Limit).ToList();
                if (xmls.Count == Limit)
                {
                    nextTokenReturn = ((LimitSkip / Limit) + 1).ToString();
                }
            }
            truncated = !string.IsNullOrEmpty(nextTokenReturn);
            return xmls;
        }

        /// <summary>
        /// Returns a lazy cursor over the collection named by typeXml.ToString(). The query runs,
        /// with the given skip and take, only when the caller enumerates it.
        /// </summary>
        public MongoCursor<T> QueringDbAll<T>(string cnpjClient, EnumXmlType typeXml, int skip, int take, IMongoQuery querySearch)
        {
            string typeObj = typeXml.ToString();
            var mongoDBCollec = MongoDbServer.GetDatabase(cnpjClient).GetCollection<T>(typeObj);
            return mongoDBCollec.Find(querySearch).SetSkip(skip).SetLimit(take);
        }

        /// <summary>
        /// CTe version of QueringDbAll, without search text. The order picks the CNPJ field:
        /// destination for the NFe destination orders, CnpjRem for CTeRemCTeEmit and CTeEmitCTeTom,
        /// CnpjTom for CTeTomCTeEmit and CTeRemCTeTom, emitter for the NFe emitter orders, else
        /// year only. These pairs match the index choice in ObjectListCNPJ, so the CNPJs listed
        /// there find their documents here.
        /// </summary>
        public List<T> QueringDbAllCTe<T>(string cnpjClient, string cnpjDest, string cnpjEmit, string cnpjRem,
            string cnpjTom, string month, string year, out bool truncated, bool moreResults, EnumXMLOrderTypes xmlOrder, EnumXmlType typeXml,
            string nextToken, out string nextTokenReturn)
        {
            nextTokenReturn = string.Empty;

            truncated = false;
            List<T> xmls = new List<T>();

            string typeObj = typeXml.ToString();

            var _year = 0;
            if (!string.IsNullOrEmpty(year))
            {
                _year = Convert.ToInt32(year);
            }

            var _month = 0;
            if (!string.IsNullOrEmpty(month))
            {
                _month = Convert.ToInt32(month);
            }

            var mongoDBCollec = MongoDbServer.GetDatabase(cnpjClient).GetCollection<T>(typeObj);

            LimitSkip = 0;
            if (!string.IsNullOrEmpty(nextToken))
            {
                //Changed method to rescue data from mongodb, due to this a static 
                //count very important that goes in LimitSkip
                //every data retrived disk since in paginating is send to memory that is static
                //and hit memory again in a future request
                LimitSkip = this.Limit * Convert.ToInt32(nextToken);
            }

            var queryRestricts = this.QueryRestrictsCNPJs(typeXml);
            IMongoQuery queryMongo = null;

            if (xmlOrder == EnumXMLOrderTypes.NfeEmitNfeDest || xmlOrder == EnumXMLOrderTypes.NfeDestNfeEmit)
            {
                if (queryRestricts == null)
                {
                    queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            Query.EQ("MonthEmission", _month),
                            Query.EQ("CnpjDest", cnpjDest));
                }
                else
                {
                    queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            Query.EQ("MonthEmission", _month),
                            Query.EQ("CnpjDest", cnpjDest),
                            queryRestricts);
                }
            }
            else if (xmlOrder == EnumXMLOrderTypes.CTeRemCTeEmit || xmlOrder == EnumXMLOrderTypes.CTeEmitCTeTom)
            {
                if (queryRestricts == null)
                {
                    queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            Query.EQ("MonthEmission", _month),
                            Query.EQ("CnpjRem", cnpjRem));
                }
                else
                {
                    queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            Query.EQ("MonthEmission", _month),
                            Query.EQ("CnpjRem", cnpjRem),
                            queryRestricts);
                }
            }
            else if (xmlOrder == EnumXMLOrderTypes.CTeTomCTeEmit || xmlOrder == EnumXMLOrderTypes.CTeRemCTeTom)
            {
                if (queryRestricts == null)
                {
                    queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            Query.EQ("MonthEmission", _month),
                            Query.EQ("CnpjTom", cnpjTom));
                }
                else
                {
                    queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            Query.EQ("MonthEmission", _month),
                            Query.EQ("CnpjTom", cnpjTom),
                            queryRestricts);
                }
            }
            else if (xmlOrder == EnumXMLOrderTypes.NfeEmitNfeRem || xmlOrder == EnumXMLOrderTypes.NfeRemNfeEmit)
            {
                if (queryRestricts == null)
                {
                    queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            Query.EQ("MonthEmission", _month),
                            Query.EQ("CnpjEmit", cnpjEmit));
                }
                else
                {
                    queryMongo = Query.And(
                            Query.EQ("YearEmission", _year),
                            Query.EQ("MonthEmission", _month),
                            Query.EQ("CnpjEmit", cnpjEmit),
                            queryRestricts);
                }
            }
            else
            {
                if (queryRestricts == null)
                {
                    queryMongo = Query.And(
                        Query.EQ("YearEmission", _year)
                        );
                }
                else
                {
                    queryMongo = Query.And(
                        Query.EQ("YearEmission", _year),
                        queryRestricts
                    );
                }
            }
            xmls = mongoDBCollec.Find(queryMongo).SetSkip(LimitSkip).SetLimit(Limit).ToList();
            if (xmls.Count == Limit)
            {
                nextTokenReturn = ((LimitSkip / Limit) + 1).ToString();
            }

            truncated = !string.IsNullOrEmpty(nextTokenReturn);
            return xmls;
        }

        /// <summary>
        /// Ensures a descending UploadDate index on the collection of typeXml, which the UploadDate
        /// &gt;= filter of QueryDbAllXmlToElastic can use.
        /// </summary>
        public void CheckAndCreateUploadDateIndex(string cnpjClient, EnumXmlType typeXml)
        {
            var typeObj = TypeObject(typeXml);
            var mongoDBCollec = MongoDbServer.GetDatabase(cnpjClient).GetCollection<BsonDocument>(typeObj);
            if (!mongoDBCollec.IndexExistsByName("UploadDate_1"))
            {
                mongoDBCollec.CreateIndex(new IndexKeysBuilder().Descending("UploadDate"));
            }
        }

        /// <summary>
        /// Ensures a descending Date index on XmlDownloadCount, the sort key of the download
        /// listings. "Date_-1" is the driver's default name for that index, so the index is created
        /// only once.
        /// </summary>
        public void CheckAndCreateXmlDownloadCountDateIndex(string cnpjClient)
        {
            var typeObj = "XmlDownloadCount";
            var mongoDBCollec = MongoDbServer.GetDatabase(cnpjClient).GetCollection<BsonDocument>(typeObj);

            if (!mongoDBCollec.IndexExistsByName("Date_-1"))
            {
                mongoDBCollec.CreateIndex(new IndexKeysBuilder().Descending("Date"));
            }
        }

        public MongoCursor<T> QueryDbAllXmlToElastic<T>(string cnpjClient, EnumXmlType typeXml, DateTime date)
        {
            try
            {
                var typeObj = TypeObject(typeXml);
                var mongoDBCollec = MongoDbServer.GetDatabase(cnpjClient).GetCollection<T>(typeObj);
                MongoCursor<T> xmls = null;

                var queryMongo = Query.GTE("UploadDate", date);

                // NFe, NFCe, CTe, CFe and NFSe all get the same query. Any other type yields null,
                // as does an exception while the cursor is set up. Server errors appear only when
                // the caller enumerates the cursor, outside this try.
                if (typeXml == EnumXmlType.NFe || typeXml == EnumXmlType.NFCe)
                {
                    xmls = mongoDBCollec.Find(queryMongo);
                }
                else if (typeXml == EnumXmlType.CTe)
                {
                    xmls = mongoDBCollec.Find(queryMongo);
                }
                else if (typeXml == EnumXmlType.CFe)
                {
                    xmls = mongoDBCollec.Find(queryMongo);
                }
                else if (typeXml == EnumXmlType.NFSe)
                {
                    xmls = mongoDBCollec.Find(queryMongo);
                }
                return xmls;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Stores one parsed document. In order, it rejects the document when the restriction list
        /// blocks it, records each non-empty party CNPJ in its index collection, picks the _id from
        /// the type, and then upserts. Non-event documents $set every field except Events and Tags.
        /// An event $addToSet's its entry onto the parent's Events, sets _id and, for status 101,
        /// CStatus and StatusMotif; an event whose parent is not stored yet creates a document
        /// holding only those fields.
        /// </summary>
        public bool UpsertXml<T>(T xmlMongo, string clientCnpj, EnumXmlType typeXml)
        {
            #region Cnpjs Restritos

            // Values that don't implement IXmlMongoDB skip this check but fail at the casts below
            // with InvalidCastException, so T must implement it.
            if (xmlMongo is XmlLib.IXmlMongoDB)
            {
                var _xmlNfe = (XmlLib.IXmlMongoDB)xmlMongo;
                if (!this.XmlIsAllow(_xmlNfe.CnpjEmit, _xmlNfe.CnpjDest, _xmlNfe.CnpjRem, _xmlNfe.CnpjTom))
                {
                    return false;
                }
            }

            #endregion

            #region tabelas índice, Acelera as querys None AWS.

            //Assim que entrar um novo xml, insiro o cnpj de emitente,destinatário em tabelas cnpjIndex.
            if (!string.IsNullOrEmpty(((XmlLib.IXmlMongoDB)xmlMongo).CnpjEmit))
            {
                // EmissionDate is a DateTime, whose ToString() is never empty, so the test below
                // excludes only events.
                var date = ((XmlLib.IXmlMongoDB)xmlMongo).EmissionDate;
                if (!string.IsNullOrEmpty(date.ToString()) && typeXml != EnumXmlType.Events)
                {
                    // Example: emitter "9" of an NFe (code 1) with emission month 3 makes the
                    // CnpjEmitIndex entry with _id "91" gain "{year}-3" in its Date set. The dest,
                    // rem and tom blocks do the same in their own collections.
                    InsertCnpjIndex(clientCnpj, FormatTableIndex(((XmlLib.IXmlMongoDB)xmlMongo).CnpjEmit, DateFormatMongoDBSearch(((XmlLib.IXmlMongoDB)xmlMongo).EmissionDate),
                        TypeObjectInteger(typeXml)), "CnpjEmitIndex");
                }
            }
            if (!string.IsNullOrEmpty(((XmlLib.IXmlMongoDB)xmlMongo).CnpjDest))
            {
                var date = ((XmlLib.IXmlMongoDB)xmlMongo).EmissionDate;
                if (!string.IsNullOrEmpty(date.ToString()) && typeXml != EnumXmlType.Events)
                {
                    InsertCnpjIndex(clientCnpj, FormatTableIndex(((XmlLib.IXmlMongoDB)xmlMongo).CnpjDest, DateFormatMongoDBSearch(((XmlLib.IXmlMongoDB)xmlMongo).EmissionDate),
                        TypeObjectInteger(typeXml)), "CnpjDestIndex");
                }
            }
            if (!string.IsNullOrEmpty(((XmlLib.IXmlMongoDB)xmlMongo).CnpjRem))
            {
                var date = ((XmlLib.IXmlMongoDB)xmlMongo).EmissionDate;
                if (!string.IsNullOrEmpty(date.ToString()) && typeXml != EnumXmlType.Events)
                {
                    InsertCnpjIndex(clientCnpj, FormatTableIndex(((XmlLib.IXmlMongoDB)xmlMongo).CnpjRem, DateFormatMongoDBSearch(((XmlLib.IXmlMongoDB)xmlMongo).EmissionDate),
                        TypeObjectInteger(typeXml)), "CnpjRemIndex");
                }
            }
            if (!string.IsNullOrEmpty(((XmlLib.IXmlMongoDB)xmlMongo).CnpjTom))
            {
                var date = ((XmlLib.IXmlMongoDB)xmlMongo).EmissionDate;
                if (!string.IsNullOrEmpty(date.ToString()) && typeXml != EnumXmlType.Events)
                {
                    InsertCnpjIndex(clientCnpj, FormatTableIndex(((XmlLib.IXmlMongoDB)xmlMongo).CnpjTom, DateFormatMongoDBSearch(((XmlLib.IXmlMongoDB)xmlMongo).EmissionDate),
                        TypeObjectInteger(typeXml)), "CnpjTomIndex");
                }
            }
            #endregion
            // The _id for each type: InfCTeID for CTe and InfCFeID for CFe. For events it is the
            // first non-empty of InfCFeID and InfNFeID, falling back to InfCTeID, and for every
            // other type it is InfNFeID. For events this is the parent's key, so the update below
            // lands on the parent.
            string key = string.Empty;
            if (typeXml == EnumXmlType.CTe)
            {
                key = ((XmlLib.IXmlMongoDB)xmlMongo).InfCTeID;
            }
            else if (typeXml == EnumXmlType.CFe)
            {
                key = ((XmlLib.IXmlMongoDB)xmlMongo).InfCFeID;
            }
            else if (typeXml == EnumXmlType.Events)
            {
                if (!string.IsNullOrEmpty(((XmlLib.IXmlMongoDB)xmlMongo).InfCFeID))
                {
                    key = ((XmlLib.IXmlMongoDB)xmlMongo).InfCFeID;
                }
                else
                {
                    key = string.IsNullOrEmpty(((XmlLib.IXmlMongoDB)xmlMongo).InfNFeID) == true ?
                        ((XmlLib.IXmlMongoDB)xmlMongo).InfCTeID : ((XmlLib.IXmlMongoDB)xmlMongo).InfNFeID;
                }
            }
            else if (typeXml == EnumXmlType.NFeInutilizada)
            {
                key = ((XmlLib.IXmlMongoDB)xmlMongo).InfNFeID;
            }
            else
            {
                key = ((XmlLib.IXmlMongoDB)xmlMongo).InfNFeID;
            }

            // For Events, TypeObject reads the key's digits to choose the parent's collection, so
            // the key must be long enough for ReturnTypeNFCeXml.
            var typeObj = TypeObject(typeXml, key);
            var mongoDBCollec = MongoDbServer.GetDatabase(clientCnpj).GetCollection<BsonDocument>(typeObj);

            // The BsonDocument only supplies element names and values; the builder below decides
            // which of them reach the stored document.
            BsonDocument bsonDocumentNFe = xmlMongo.ToBsonDocument<T>();

            var updateNFe = new UpdateBuilder();

            var query = Query.EQ("_id", key);
            var updateFlagsNFe = UpdateFlags.Upsert;

            if (typeXml == EnumXmlType.Events)
            {
                // Only status 101 overwrites the parent's CStatus and StatusMotif; any other event
                // leaves them untouched.
                bool isCancel = ((XmlLib.IXmlMongoDB)xmlMongo).CStatus == 101;
                foreach (var bson in bsonDocumentNFe)
                {
                    if (bson.Name == "Events")
                    {
                        // Only Events[0] is added. $addToSet skips it when the parent already has
                        // the same entry, so repeated uploads of one event leave a single entry.
                        string eventInMongo = ((XmlLib.IXmlMongoDB)xmlMongo).Events[0];
                        updateNFe.AddToSet(bson.Name, eventInMongo);
                    }
                    if (bson.Name == "_id")
                    {
                        updateNFe.Set(bson.Name, bson.Value);
                    }

                    if (bson.Name == "CStatus" && isCancel)
                    {
                        updateNFe.Set(bson.Name, ((XmlLib.IXmlMongoDB)xmlMongo).CStatus);
                    }
                    if (bson.Name == "StatusMotif" && isCancel)
                    {
                        updateNFe.Set(bson.Name, ((XmlLib.IXmlMongoDB)xmlMongo).StatusMotif);
                    }
                }
            }
            else
            {
                foreach (var bson in bsonDocumentNFe)
                {
                    // Events and Tags are left out so that entries added by earlier event uploads
                    // and by UpsertXmlTags survive a re-upload of the same document.
                    if (bson.Name != "Events" && bson.Name != "Tags")
                    {
                        updateNFe.Set(bson.Name, bson.Value);
                    }
                }
            }

            // The upsert inserts when no document has this _id, and Ok reports the write result.
            var updateXml = mongoDBCollec.Update(query, updateNFe, updateFlagsNFe);

            return updateXml.Ok;
        }

        /// <summary>
        /// Upserts one index entry. Every field is $set except Date, whose single value is added
        /// with $addToSet, so one entry per CNPJ and type gathers every year-month seen, without
        /// repeats. The write result is not checked.
        /// </summary>
        private void InsertCnpjIndex(string clientCnpj, TableIndex tableIndex, string collectionName)
        {
            var mongoDBCollec = MongoDbServer.GetDatabase(clientCnpj).GetCollection<BsonDocument>(collectionName);
            BsonDocument bsonDocumentNFe = tableIndex.ToBsonDocument<XmlLib.TableIndex>();

            var updateNFe = new UpdateBuilder();

            var query = Query.EQ("_id", tableIndex._id);
            var updateFlagsNFe = UpdateFlags.Upsert;

            foreach (var bson in bsonDocumentNFe)
            {
                if (bson.Name == "Date")
                {
                    string dateIndex = tableIndex.Date[0];
                    updateNFe.AddToSet("Date", dateIndex);
                }
                else
                {
                    updateNFe.Set(bson.Name, bson.Value);
                }
            }

            var updateXml = mongoDBCollec.Update(query, updateNFe, updateFlagsNFe);
        }

        /// <summary>
        /// True only when GetXml returned a document and left status empty. Any exception gives
        /// false; xmlMongo and newXmlType then keep whatever they held when it was thrown.
        /// </summary>
        public bool IsXmlValid(string xml, out string status, out XmlLib.IXmlMongoDB xmlMongo, out XmlLib.EnumXmlType newXmlType)
        {
            status = string.Empty;
            xmlMongo = null;
            newXmlType = EnumXmlType.Indefined;
            try
            {
                xmlMongo = this.GetXml(xml, out status, out newXmlType);

                if (!string.IsNullOrEmpty(status) || xmlMongo == null)
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Parses XML text into an IXmlMongoDB. It strips the XML declaration, detects the type
        /// with GetXmlType, then calls the XmlLib parser for that type, which reports problems
        /// through status. An undetected type returns null with a fixed status message. When no
        /// exception escapes, newXmlType returns the detected type.
        /// </summary>
        public IXmlMongoDB GetXml(string xml, out string status, out EnumXmlType newXmlType)
        {
            IXmlMongoDB xmlMongo = null;

            // Remove(start, count) uses count = end of "?>" + 2, so it removes exactly the
            // declaration only when the declaration starts at index 0, as in "<?xml ...?><NFe>".
            // Without a declaration IndexOf returns -1, Remove throws, and the text stays as it
            // was.
            try
            {
                //Removendo informações relativas ao encoding para que o xml seja desserializado corretamente
                xml = xml.Remove(xml.IndexOf("<?xml"), xml.IndexOf("?>") + 2);
            }
            catch (Exception)
            { }

            status = string.Empty;
            EnumXmlType xmlType = this.GetXmlType(xml);

            switch (xmlType)
            {
                case EnumXmlType.NFe:
                    xmlMongo = XmlLib.NFe.NFe.GetNFe(xml, xmlType, ref status);
                    break;
                case EnumXmlType.NFCe:
                    xmlMongo = XmlLib.NFe.NFe.GetNFe(xml, xmlType, ref status);
                    break;
                case EnumXmlType.CTe:
                    xmlMongo = XmlLib.CTe.CTe.GetCTe(xml, ref status);
                    break;
                case EnumXmlType.NFSe:
                    xmlMongo = XmlLib.NFe.NFe.GetNFSe(xml, ref status);
                    break;
                case EnumXmlType.CFe:
                    xmlMongo = XmlLib.CFe.CFe.GetCFe(xml, ref status);
                    break;
                case EnumXmlType.Events:
                    xmlMongo = XmlLib.NFe.NFe.GetEvent(xml, ref status);
                    break;
                case EnumXmlType.NFeInutilizada:
                    xmlMongo = XmlLib.NFe.NFeInut.GetInutNFe(xml, ref status);
                    break;
                // Indefined lands here: the document is null and status gets a fixed text.
                default:
                    status = "Error in switch XmlLib -> XmlNfe";
                    xmlMongo = null;
                    break;
            }

            newXmlType = xmlType;

            return xmlMongo;
        }

        /// <summary>
        /// Registers AutoMap class maps once. RegisterClassMap throws if the same type is
        /// registered twice, hence the checks. This must run before any serialization of these
        /// types; MongoDbClientV2 runs it before its first use.
        /// </summary>
        public static void MappingMongoDbObjects()
        {
            // Documents written or read through IXmlMongoDB (UpsertXml, SelectEvent) go through the
            // object serializer, which since MongoDB.Bson 2.19 handles only the types it allows.
            BsonSerializer.TryRegisterSerializer(typeof(object), XmlLibObjectSerializer);
            // Types not listed here, such as NFSe and NFeInut, are left to the driver's automatic
            // class mapping on first use.
            if (!BsonClassMap.IsClassMapRegistered(typeof(CFe)))
            {
                BsonClassMap.RegisterClassMap<CFe>(cm => cm.AutoMap());
            }
            if (!BsonClassMap.IsClassMapRegistered(typeof(NFe)))
            {
                BsonClassMap.RegisterClassMap<NFe>(cm => cm.AutoMap());
            }
            if (!BsonClassMap.IsClassMapRegistered(typeof(CTe)))
            {
                BsonClassMap.RegisterClassMap<CTe>(cm => cm.AutoMap());
            }
            if (!BsonClassMap.IsClassMapRegistered(typeof(XmlLib.TableIndex)))
            {
                BsonClassMap.RegisterClassMap<XmlLib.TableIndex>(cm => cm.AutoMap());
            }
        }

        /// <summary>
        /// Sums the documents whose UploadDate lies in the inclusive range across the NFe, CFe,
        /// CTe, NFCe and NFSe collections, using the separate MongoDbServerForCount connection.
        /// NFeInutilizada records and the index collections are not counted. Each long count is
        /// cast to int.
        /// </summary>
        public int CountInPeriod(string clientCnpj, DateTime initialDate, DateTime finalDate)
        {
            //Buscando cliente
            var mongoDBCollec = MongoDbServerForCount.GetDatabase(clientCnpj);

            //Count
            var nfeCount = (int)mongoDBCollec.GetCollection<NFe>(EnumXmlType.NFe.ToString()).Count(Query<NFe>.Where(i => i.UploadDate >= initialDate && i.UploadDate <= finalDate));
            var cfeCount = (int)mongoDBCollec.GetCollection<CFe>(EnumXmlType.CFe.ToString()).Count(Query<CFe>.Where(i => i.UploadDate >= initialDate && i.UploadDate <= finalDate));
            var cteCount = (int)mongoDBCollec.GetCollection<CTe>(EnumXmlType.CTe.ToString()).Count(Query<CTe>.Where(i => i.UploadDate >= initialDate && i.UploadDate <= finalDate));
            var nfceCount = (int)mongoDBCollec.GetCollection<NFe>(EnumXmlType.NFCe.ToString()).Count(Query<NFe>.Where(i => i.UploadDate >= initialDate && i.UploadDate <= finalDate));
            var nfseCount = (int)mongoDBCollec.GetCollection<NFe>(EnumXmlType.NFSe.ToString()).Count(Query<NFe>.Where(i => i.UploadDate >= initialDate && i.UploadDate <= finalDate));

            return nfeCount + cfeCount + cteCount + nfceCount + nfseCount;
        }
        /// <summary>
        /// Counts every document in the same five collections as CountInPeriod, with no date
        /// filter.
        /// </summary>
        public int CountAll(string clientCnpj)
        {
            //Buscando cliente
            var mongoDBCollec = MongoDbServerForCount.GetDatabase(clientCnpj);

            //Count
            var nfeCount = (int)mongoDBCollec.GetCollection<NFe>(EnumXmlType.NFe.ToString()).Count();
            var cfeCount = (int)mongoDBCollec.GetCollection<CFe>(EnumXmlType.CFe.ToString()).Count();
            var cteCount = (int)mongoDBCollec.GetCollection<CTe>(EnumXmlType.CTe.ToString()).Count();
            var nfceCount = (int)mongoDBCollec.GetCollection<NFe>(EnumXmlType.NFCe.ToString()).Count();
            var nfseCount = (int)mongoDBCollec.GetCollection<NFe>(EnumXmlType.NFSe.ToString()).Count();

            return nfeCount + cfeCount + cteCount + nfceCount + nfseCount;
        }

        /// <summary>
        /// Sets the user, the numeric status and the observation on the NFe document with this key;
        /// the status is stored as text, e.g. enum value 2 becomes "2". With Upsert, a key that
        /// doesn't exist creates a document holding only _id and these three fields. Returns true
        /// whenever no exception is thrown.
        /// </summary>
        public bool UpdateStatusObsSolvobex(string clientCnpj, string xmlKey, string user, AWSHelper.SimpleDB.EnumStatusSolvobex statusSolvobex, string obsSolvobex, out string status)
        {
            status = string.Empty;
            var mongouseCollection = MongoDbServer.GetDatabase(clientCnpj).GetCollection<BsonDocument>(typeof(XmlLib.NFe.NFe).Name);
            var query = Query.EQ("_id", xmlKey);// xmlKey is the _id thats will not be changed

            var update = Update.Set("UserAlter", user)
                .Set("StatusSolvobex", ((int)statusSolvobex).ToString())
                .Set("ObsSolvobex", obsSolvobex);


            mongouseCollection.Update(query, update, UpdateFlags.Upsert);
            return true;
        }

        /// <summary>
        /// Builds a LINQ query without running it: documents in the NFe collection with XmlType NFe
        /// uploaded at or after minUploadDate, narrowed by destination and emitter when these are
        /// given. The query is sent only when the caller enumerates it.
        /// </summary>
        public IQueryable<XmlLib.NFe.NFe> FindMissingS3Keys(string clientCnpj, DateTime minUploadDate, string cnpjDest, string cnpjEmit)
        {
            var typeObj = TypeObject(EnumXmlType.NFe);
            var mongoDBCollec = MongoDbServer.GetDatabase(clientCnpj).GetCollection<BsonDocument>(typeObj);
            IQueryable<XmlLib.NFe.NFe> xmlNFe = mongoDBCollec.AsQueryable<NFe>().Where(i => ((int)i.XmlType) == ((int)EnumXmlType.NFe));
            xmlNFe = xmlNFe.Where(i => i.UploadDate >= minUploadDate);
            if (!string.IsNullOrEmpty(cnpjDest))
            {
                xmlNFe = xmlNFe.Where(i => i.CnpjDest == cnpjDest);
            }
            if (!string.IsNullOrEmpty(cnpjEmit))
            {
                xmlNFe = xmlNFe.Where(i => i.CnpjEmit == cnpjEmit);
            }
            return xmlNFe;
        }
        /// <summary>
        /// Same filters as FindMissingS3Keys, including the XmlType test, run against the NFCe
        /// collection.
        /// </summary>
        public IQueryable<XmlLib.NFe.NFe> FindMissingS3KeysNFCe(string clientCnpj, DateTime minUploadDate, string cnpjDest, string cnpjEmit)
        {
            var typeObj = TypeObject(EnumXmlType.NFCe);
            var mongoDBCollec = MongoDbServer.GetDatabase(clientCnpj).GetCollection<BsonDocument>(typeObj);
            IQueryable<XmlLib.NFe.NFe> xmlNFe = mongoDBCollec.AsQueryable<NFe>().Where(i => ((int)i.XmlType) == ((int)EnumXmlType.NFe));
            xmlNFe = xmlNFe.Where(i => i.UploadDate >= minUploadDate);
            if (!string.IsNullOrEmpty(cnpjDest))
            {
                xmlNFe = xmlNFe.Where(i => i.CnpjDest == cnpjDest);
            }
            if (!string.IsNullOrEmpty(cnpjEmit))
            {
                xmlNFe = xmlNFe.Where(i => i.CnpjEmit == cnpjEmit);
            }
            return xmlNFe;
        }

        /// <summary>
        /// Adds each tag with its own $addToSet upsert, so a tag already present is not duplicated.
        /// The loop stops at the first write that isn't Ok, leaving earlier tags stored. A missing
        /// key creates a document holding _id and Tags, and an empty Tags list returns true without
        /// writing.
        /// </summary>
        public bool UpsertXmlTags(XmlLib.IXmlMongoDB xmlMongo, string clientCnpj, EnumXmlType typeXml, string key)
        {
            var typeObj = TypeObject(typeXml, key);
            var mongoDBCollec = MongoDbServer.GetDatabase(clientCnpj).GetCollection<BsonDocument>(typeObj);
            foreach (var tag in xmlMongo.Tags)
            {
                var updateNFe = new UpdateBuilder();

                var query = Query.EQ("_id", key);
                var updateFlagsNFe = UpdateFlags.Upsert;

                updateNFe.AddToSet("Tags", tag);

                var updateXml = mongoDBCollec.Update(query, updateNFe, updateFlagsNFe);
                if (!updateXml.Ok)
                {
                    return false;
                }
            }
            return true;

        }



        /// <summary>
        /// Pulls each tag with its own update. The loop stops at the first write that isn't Ok,
        /// leaving earlier removals applied.
        /// </summary>
        public bool RemoveTagsInXml(XmlLib.IXmlMongoDB xmlMongo, string clientCnpj, EnumXmlType typeXml, string key)
        {
            var typeObj = TypeObject(typeXml, key);
            var mongoDBCollec = MongoDbServer.GetDatabase(clientCnpj).GetCollection<BsonDocument>(typeObj);
            foreach (var tag in xmlMongo.Tags)
            {
                var updateNFe = new UpdateBuilder();

                var query = Query.EQ("_id", key);

                updateNFe.Pull("Tags", tag);

                var updateXml = mongoDBCollec.Update(query, updateNFe, UpdateFlags.Upsert);
                if (!updateXml.Ok)
                {
                    return false;
                }
            }
            return true;

        }

        #region Auxiliar methods

        /// <summary>
        /// Lists CNPJs for the tree, one page at a time; the order picks the CNPJ role
        /// (destination, rem, tom, else emitter). With no restriction list it reads the per-role
        /// index collection written by InsertCnpjIndex. Otherwise it takes the distinct values of
        /// that field from the documents themselves, so the restriction clauses can be applied.
        /// Either way a page holds Limit items from LimitSkip = Limit × marker, and a full page
        /// sets nextMarker to the next page number.
        /// </summary>
        private List<string> ObjectListCNPJ(string cnpjClient, string year, string month, string cnpjSearch, string marker, EnumXMLOrderTypes enumTypeXML, EnumXmlType typeXml, out string nextMarker)
        {
            nextMarker = string.Empty;

            var cnpjObjsList = new List<string>();
            var cnpjIndex = string.Empty;

            // Must equal the Date text written through DateFormatMongoDBSearch: year "Y" with
            // month "3" matches "Y-3", but month "03" finds nothing.
            string date = year + "-" + month;

            if (enumTypeXML == EnumXMLOrderTypes.NfeDestNfeEmit || enumTypeXML == EnumXMLOrderTypes.NfeEmitNfeDest)
            {
                cnpjIndex = "CnpjDestIndex";
            }
            else if (enumTypeXML == EnumXMLOrderTypes.CTeEmitCTeTom || enumTypeXML == EnumXMLOrderTypes.CTeRemCTeEmit)
            {
                cnpjIndex = "CnpjRemIndex";
            }
            else if (enumTypeXML == EnumXMLOrderTypes.CTeRemCTeTom || enumTypeXML == EnumXMLOrderTypes.CTeTomCTeEmit)
            {
                cnpjIndex = "CnpjTomIndex";
            }
            else
            {
                cnpjIndex = "CnpjEmitIndex";
            }

            var mongoDatabase = MongoDbServer.GetDatabase(cnpjClient);

            #region Cnpjs Restritos -> Only Query in normal objs
            var queryRestricts = QueryRestrictsCNPJs(typeXml);
            if (queryRestricts == null)
            {
                var mongoCollection = mongoDatabase.GetCollection<XmlLib.TableIndex>(cnpjIndex);
                this.LimitSkip = 0;
                if (!string.IsNullOrEmpty(marker))
                {
                    this.LimitSkip = Limit * Convert.ToInt32(marker);
                }

                var sb = new List<IMongoQuery>();

                IMongoQuery queryTypeEq = Query.EQ("Type", (int)typeXml);
                sb.Add(queryTypeEq);

                if (!string.IsNullOrEmpty(cnpjSearch))
                {
                    // Query.Matches treats cnpjSearch as a regular expression, so "123" matches
                    // every CNPJ that contains 123.
                    IMongoQuery querymongo = Query.Matches("Cnpj", cnpjSearch);
                    sb.Add(querymongo);
                }

                if (!string.IsNullOrEmpty(year) && !string.IsNullOrEmpty(month))
                {
                    IMongoQuery queryDateEq = Query.EQ("Date", date);
                    sb.Add(queryDateEq);
                }

                IMongoQuery queryMongo = Query.And(sb.ToArray());

                var cnpjList = mongoCollection.Find(queryMongo).SetSkip(LimitSkip).SetLimit(Limit);
                foreach (var item in cnpjList)
                {
                    cnpjObjsList.Add(item.Cnpj);
                }
                // A full page gives the next marker: LimitSkip 200 with Limit 100 gives "3". A
                // shorter page ends paging.
                if (cnpjObjsList.Count == Limit)
                {
                    nextMarker = ((LimitSkip / Limit) + 1).ToString();
                }
                else
                {
                    nextMarker = string.Empty;
                }
            }
            #endregion
            else
            {
                var typeObj = typeXml.ToString();
                var mongoCollection = mongoDatabase.GetCollection(typeObj);
                LimitSkip = 0;
                if (!string.IsNullOrEmpty(marker))
                {
                    LimitSkip = Limit * Convert.ToInt32(marker);
                }

                var sb = new List<IMongoQuery>();

                if (!string.IsNullOrEmpty(year))
                {
                    IMongoQuery queryYearEq = Query.EQ("YearEmission", Convert.ToInt32(year));
                    sb.Add(queryYearEq);
                }

                if (!string.IsNullOrEmpty(month))
                {
                    IMongoQuery queryMonthEq = Query.EQ("MonthEmission", Convert.ToInt32(month));
                    sb.Add(queryMonthEq);
                }

                var cnpjDest = "CnpjDest";
                if (cnpjIndex == "CnpjEmitIndex")
                {
                    cnpjDest = "CnpjEmit";
                }
                else if (cnpjIndex == "CnpjTomIndex")
                {
                    cnpjDest = "CnpjTom";
                }
                else if (cnpjIndex == "CnpjRemIndex")
                {
                    cnpjDest = "CnpjRem";
                }

                if (!string.IsNullOrEmpty(cnpjSearch))
                {
                    IMongoQuery querymongo = Query.Matches(cnpjDest, cnpjSearch);
                    sb.Add(querymongo);
                }

                sb.Add(queryRestricts);
                IMongoQuery queryMongo = Query.And(sb.ToArray());


                // Distinct returns every distinct value from the server; Skip and Take then page
                // them in memory.
                var cnpjList = mongoCollection.Distinct(cnpjDest, queryMongo).Skip(LimitSkip).Take(Limit);
                foreach (var item in cnpjList)
                {
                    // Null values are dropped after paging, so a page can be shorter than Limit.
                    // That leaves nextMarker empty even when more values exist.
                    if (!item.IsBsonNull)
                    {
                        cnpjObjsList.Add(item.ToString());
                    }
                }
                if (cnpjObjsList.Count == Limit)
                {
                    nextMarker = ((LimitSkip / Limit) + 1).ToString();
                }
                else
                {
                    nextMarker = string.Empty;
                }
            }

            return cnpjObjsList;
        }

        /// <summary>
        /// Lists the distinct years (dateYear) or months of the documents of typeXml. When
        /// cnpjSearch is given it filters by the CNPJ field chosen from the order, for months it
        /// also filters by year, and the restriction clauses are ANDed in. Values come back as text
        /// in the server's order, e.g. months 1 and 3 give ["1", "3"].
        /// </summary>
        private List<string> ObjectListDate(string cnpjClient, string year, string cnpjSearch, bool dateYear, EnumXMLOrderTypes enumTypeXML, EnumXmlType typeXml)
        {
            var cnpjObjsList = new List<string>();
            var typeObj = typeXml.ToString();

            var cnpjIndex = string.Empty;

            // Buscar CNPJdest/CNPJemit/CNPJtom/CNPJrem.
            if (enumTypeXML == EnumXMLOrderTypes.NfeDestNfeEmit || enumTypeXML == EnumXMLOrderTypes.NfeEmitNfeDest)
            {
                cnpjIndex = "CnpjDestIndex";
            }
            else if (enumTypeXML == EnumXMLOrderTypes.CTeEmitCTeTom || enumTypeXML == EnumXMLOrderTypes.CTeRemCTeEmit)
            {
                cnpjIndex = "CnpjRemIndex";
            }
            else if (enumTypeXML == EnumXMLOrderTypes.CTeRemCTeTom || enumTypeXML == EnumXMLOrderTypes.CTeTomCTeEmit)
            {
                cnpjIndex = "CnpjTomIndex";
            }
            else
            {
                cnpjIndex = "CnpjEmitIndex";
            }

            var mongoDatabase = MongoDbServer.GetDatabase(cnpjClient);
            var mongoCollection = mongoDatabase.GetCollection(typeObj);


            var cnpjDest = "CnpjDest";
            if (cnpjIndex == "CnpjEmitIndex")
            {
                cnpjDest = "CnpjEmit";
            }
            else if (cnpjIndex == "CnpjTomIndex")
            {
                cnpjDest = "CnpjTom";
            }
            else if (cnpjIndex == "CnpjRemIndex")
            {
                cnpjDest = "CnpjRem";
            }

            IEnumerable<BsonValue> queryList = null;

            var queryRestricts = this.QueryRestrictsCNPJs(typeXml);

            IMongoQuery queryCnpj = null;
            if (!string.IsNullOrEmpty(cnpjSearch))
            {
                queryCnpj = Query.EQ(cnpjDest, cnpjSearch);
            }
            IMongoQuery queryYear = null;
            if (!string.IsNullOrEmpty(year))
            {
                queryYear = Query.EQ("YearEmission", Convert.ToInt32(year));
            }

            IMongoQuery queryMongo = queryRestricts;
            if (dateYear)
            {
                //Só ano
                if (string.IsNullOrEmpty(cnpjSearch))
                {
                    // With no CNPJ and no restriction list, queryMongo is null and Distinct runs
                    // over the whole collection.
                    queryList = mongoCollection.Distinct("YearEmission", queryMongo);
                }

                //Ano e CNPJ
                else
                {
                    if (queryRestricts == null)
                    {
                        queryMongo = queryCnpj;
                    }
                    else
                    {
                        queryMongo = Query.And(queryCnpj, queryRestricts);
                    }
                    queryList = mongoCollection.Distinct("YearEmission", queryMongo);
                }
            }
            else
            {
                //Meses
                if (string.IsNullOrEmpty(cnpjSearch))
                {
                    if (queryRestricts == null)
                    {
                        queryMongo = queryYear;
                    }
                    else
                    {
                        queryMongo = Query.And(queryYear, queryRestricts);
                    }
                    queryList = mongoCollection.Distinct("MonthEmission", queryMongo);
                }

                //Meses e CNPJ
                else
                {
                    if (queryRestricts == null)
                    {
                        queryMongo = Query.And(queryYear, queryCnpj);
                    }
                    else
                    {
                        queryMongo = Query.And(queryYear, queryCnpj, queryRestricts);
                    }
                    queryList = mongoCollection.Distinct("MonthEmission", queryMongo);
                }
            }
            foreach (var item in queryList)
            {
                if (!item.IsBsonNull)
                {
                    cnpjObjsList.Add(item.ToString());
                }
            }

            return cnpjObjsList;
        }

        /// <summary>
        /// First 100 download records, newest first, with lastIndex set to the newest date. The
        /// customer filter is applied only when restrictions exist. An empty result sets lastIndex
        /// to the default date.
        /// </summary>
        public IEnumerable<XmlDownloadCount> ListXmlDownloadCount(string cnpjClient, int customerId, out DateTime lastIndex)
        {
            // The index check runs before every listing, so the Date sort below has an index.
            this.CheckAndCreateXmlDownloadCountDateIndex(cnpjClient);

            var sort = new SortByBuilder();
            List<XmlDownloadCount> xmlDownloadCounts;

            //itens no mongo são gravados no tempo atual
            //eh o caso de relatorio de download de xmls, especificamente
            var restricts = this.QueryRestrictsCNPJs(EnumXmlType.Indefined);
            var customerSearch = Query.EQ("CustomerId", customerId);
            IMongoQuery query = restricts == null ? null : Query.And(customerSearch, restricts);

            this.LimitSkip = 0;
            // Limit stays 100 on this instance afterwards, so later paged calls such as
            // QueringDbAll use pages of 100.
            this.Limit = 100;
            var mongoCollection = MongoDbServer.GetDatabase(cnpjClient).GetCollection<XmlDownloadCount>(typeof(XmlDownloadCount).Name);

            if (restricts == null)
            {
                sort.Descending("Date");
                xmlDownloadCounts = mongoCollection.FindAll().SetSortOrder(sort).SetSkip(this.LimitSkip).SetLimit(this.Limit).ToList();
            }
            else
            {
                sort.Descending("Date");
                xmlDownloadCounts = mongoCollection.Find(query).SetSortOrder(sort).SetSkip(this.LimitSkip).SetLimit(this.Limit).ToList();
            }

            lastIndex = xmlDownloadCounts.Count > 0 ? xmlDownloadCounts[0].Date : default(DateTime);
            return xmlDownloadCounts;
        }

        /// <summary>
        /// Lista paginada para o front da tela 'Xml Download Count'
        /// </summary>
        /// <param name="cnpjClient"></param>
        /// <param name="limitSkip"></param>
        /// <param name="lastId"></param>
        /// <returns></returns>
        public IEnumerable<XmlDownloadCount> ListXmlDownloadCount(string cnpjClient, int customerId, DateTime limitSkip, out string lastId)
        {
            // Only whether a restriction list exists is used; its clauses don't enter this query.
            var query = this.QueryRestrictsCNPJs(EnumXmlType.Indefined);

            var mongoCollection = MongoDbServer.GetDatabase(cnpjClient).GetCollection<XmlDownloadCount>(typeof(XmlDownloadCount).Name);
            // The cutoff is turned into text by concatenation with ".999Z" and parsed back, so the
            // result depends on the current culture's date format. Because of the "Z" suffix,
            // Convert.ToDateTime reads the text as UTC and returns local time.
            limitSkip = Convert.ToDateTime(limitSkip + ".999Z");

            IOrderedQueryable<XmlDownloadCount> xmlDownloadCounts;
            if (query != null)
            {
                // The LINQ query is returned without being run. When the caller enumerates it,
                // records strictly newer than the cutoff come back newest first, and the customer
                // filter applies only when restrictions exist.
                xmlDownloadCounts = mongoCollection.AsQueryable().Where(i => i.Date > limitSkip && i.CustomerId == customerId).OrderByDescending(i => i.Date);
            }
            else
            {
                xmlDownloadCounts = mongoCollection.AsQueryable()
                    .Where(i => i.Date > limitSkip).OrderByDescending(i => i.Date);
            }

            lastId = limitSkip.ToString();
            return xmlDownloadCounts;
        }

        /// <summary>
        /// Offset-paged download listing, 100 per page and newest first. LimitXmlDownloadCount is
        /// instance state: "0" keeps the offset from the previous call, and any other number
        /// replaces it. firstId returns the offset for the next page: offset "200" with 100 results
        /// gives 300.
        /// </summary>
        public IEnumerable<XmlDownloadCount> ListMoreDownloadCount(string cnpjClient, int customerId, string limitSkip, out int firstId)
        {
            IEnumerable<XmlDownloadCount> xmlDownloadCounts;
            var query = this.QueryRestrictsCNPJs(EnumXmlType.Indefined);
            var sort = new SortByBuilder();

            var customerSearch = Query.EQ("CustomerId", customerId);
            IMongoQuery _query = query == null ? null : Query.And(customerSearch, query);
            firstId = 0;
            this.Limit = 100;
            var mongoCollection = MongoDbServer.GetDatabase(cnpjClient).GetCollection<XmlDownloadCount>(typeof(XmlDownloadCount).Name);

            if (limitSkip != "0")
            {
                LimitXmlDownloadCount = Convert.ToInt32(limitSkip);
            }

            if (query == null)
            {
                sort.Descending("Date");
                xmlDownloadCounts = mongoCollection.FindAll().SetSortOrder(sort).SetSkip(LimitXmlDownloadCount).SetLimit(Limit);
            }
            else
            {
                sort.Descending("Date");
                xmlDownloadCounts = mongoCollection.Find(_query).SetSortOrder(sort).SetSkip(LimitXmlDownloadCount).SetLimit(Limit);
            }

            // Any() and Count() each run the cursor, and the caller's enumeration runs it again.
            if (xmlDownloadCounts.Any())
            {
                firstId = LimitXmlDownloadCount + xmlDownloadCounts.Count();
            }

            return xmlDownloadCounts;
        }

        /// <summary>
        /// Support search of download records, returning the 100 newest. A key replaces the
        /// customer filter rather than combining with it, so with both given only XmlKey is used.
        /// UrlMongoDb is assigned on the instance before the database is opened and stays set
        /// afterwards.
        /// </summary>
        public List<XmlDownloadCount> ListXmlDownloadSearchSupport(string cnpjClient, string key, int idCustomer, string urlMongoDb)
        {
            var xmlDownloadCounts = new List<XmlDownloadCount>();
            LimitSkip = 0;
            Limit = 100;

            IMongoQuery query = null;
            if (idCustomer != 0)
            {
                query = Query.EQ("CustomerId", idCustomer);
            }

            if (!string.IsNullOrEmpty(key))
            {
                query = Query.EQ("XmlKey", key);
            }

            var sort = new SortByBuilder();
            sort.Descending("Date");

            this.UrlMongoDb = urlMongoDb;
            var mongoCollection = MongoDbServer.GetDatabase(cnpjClient).GetCollection<XmlDownloadCount>(typeof(XmlDownloadCount).Name);

            if (query == null)
            {
                xmlDownloadCounts = mongoCollection.FindAllAs<XmlDownloadCount>().SetSortOrder(sort).SetSkip(this.LimitSkip).SetLimit(this.Limit).ToList();
            }
            else
            {
                xmlDownloadCounts = mongoCollection.Find(query).SetSortOrder(sort).SetSkip(this.LimitSkip).SetLimit(this.Limit).ToList();
            }

            return xmlDownloadCounts;
        }


        /// <summary>
        /// Support search of NFe uploads: the 100 newest by UploadDate, optionally only those whose
        /// XmlKey equals key. Like ListXmlDownloadSearchSupport, it assigns UrlMongoDb, Limit and
        /// LimitSkip on the instance.
        /// </summary>
        public List<XmlLib.NFe.NFe> ListXmlUploadSearchSupport(string cnpjClient, string key, string urlMongoDb)
        {
            var xmls = new List<XmlLib.NFe.NFe>();
            LimitSkip = 0;
            Limit = 100;

            IMongoQuery query = null;
            if (!string.IsNullOrEmpty(key))
            {
                query = Query.EQ("XmlKey", key);
            }

            var sort = new SortByBuilder();
            sort.Descending("UploadDate");

            this.UrlMongoDb = urlMongoDb;
            var mongoCollection = MongoDbServer.GetDatabase(cnpjClient).GetCollection<XmlLib.NFe.NFe>(typeof(XmlLib.NFe.NFe).Name);

            if (query == null)
            {
                xmls = mongoCollection.FindAllAs<XmlLib.NFe.NFe>().SetSortOrder(sort).SetSkip(this.LimitSkip).SetLimit(this.Limit).ToList();
            }
            else
            {
                xmls = mongoCollection.Find(query).SetSortOrder(sort).SetSkip(this.LimitSkip).SetLimit(this.Limit).ToList();
            }

            return xmls;
        }

        /// <summary>
        /// Detects the document type by probing in a fixed order: NFe/NFCe, CTe, event, CFe,
        /// NFeInutilizada, then an NFSe parse. Events are probed before CFe because the event probe
        /// also recognises an infCFe that carries a chCanc attribute. When every probe fails the
        /// NFSe parser still runs; if it returns null, reading Xml throws and the exception is
        /// rethrown to GetXml.
        /// </summary>
        private EnumXmlType GetXmlType(string xml)
        {
            try
            {
                EnumXmlType xmlNfeType = EnumXmlType.NFe;
                string status = string.Empty;

                bool nfe = isXmlNfe(xml, out xmlNfeType);
                if (nfe && xmlNfeType == EnumXmlType.NFCe)
                {
                    return EnumXmlType.NFCe;
                }
                if (nfe)
                {
                    return EnumXmlType.NFe;
                }
                else if (isXmlCte(xml))
                {
                    return EnumXmlType.CTe;
                }
                else if (isXmlEvent(xml))
                {
                    return EnumXmlType.Events;
                }
                else if (isXmlCFe(xml))
                {
                    return EnumXmlType.CFe;
                }
                else if (isXmlInutNFe(xml))
                {
                    return EnumXmlType.NFeInutilizada;
                }
                else
                {
                    NFSe nFSe = NFSe.GetNFSe(xml, ref status);
                    if (nFSe.Xml != null)
                    {
                        return EnumXmlType.NFSe;
                    }
                }
                return EnumXmlType.Indefined;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Keeps only the characters that char.IsDigit accepts: "NFe12A3" gives "123", and null or
        /// empty gives an empty string.
        /// </summary>
        private string EnsureNumericOnly(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            StringBuilder retNumeric = new StringBuilder();
            for (int i = 0; i < str.Length; i++)
            {
                if (char.IsDigit(str[i]))
                {
                    retNumeric.Append(str[i]);
                }
            }
            return retNumeric.ToString();
        }

        /// <summary>
        /// True when an infNFe element in the NFe namespace has a non-empty Id; type then comes
        /// from the digits of Id. The text is wrapped in a rooting element so a fragment with
        /// several top-level nodes still loads. Text that still has an XML declaration fails to
        /// load inside the wrapper and gives false. A missing Id attribute throws inside the try
        /// and also gives false, with type left as NFe.
        /// </summary>
        private bool isXmlNfe(string xml, out EnumXmlType type)
        {
            type = EnumXmlType.NFe;
            try
            {
                XmlDocument xmlDocx = new XmlDocument();
                xmlDocx.LoadXml("<rooting>" + xml + "</rooting>");

                XmlNamespaceManager xmlns = new XmlNamespaceManager(xmlDocx.NameTable);
                xmlns.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");

                var xmlKey = xmlDocx.SelectSingleNode("//nfe:infNFe", xmlns);
                if (xmlKey == null)
                {
                    return false;
                }
                else if (!string.IsNullOrEmpty(xmlKey.Attributes["Id"].InnerText))
                {
                    // EnsureNumericOnly keeps only the digits of Id, and XmlKeyTypeNFCeOrNFe reads
                    // the two characters at index 20 of that digit string.
                    type = XmlKeyTypeNFCeOrNFe(this.EnsureNumericOnly(xmlKey.Attributes["Id"].InnerText));
                    return true;
                }

            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// "65" at index 20 of a key of 44 or more characters gives NFCe. "55", any other code and
        /// shorter keys give NFe.
        /// </summary>
        private EnumXmlType XmlKeyTypeNFCeOrNFe(string xmlKey)
        {
            if (!string.IsNullOrEmpty(xmlKey) && xmlKey.Length >= 44)
            {
                var type = xmlKey.Substring(20, 2);
                if (type == "55")
                {
                    return EnumXmlType.NFe;
                }
                else if (type == "65")
                {
                    return EnumXmlType.NFCe;
                }
            }
            return EnumXmlType.NFe;
        }

        /// <summary>
        /// Same approach as isXmlNfe for the CTe namespace: the wrapped document must contain an
        /// infCte element with a non-empty Id.
        /// </summary>
        private static bool isXmlCte(string xml)
        {
            try
            {
                XmlDocument xmlDocx = new XmlDocument();
                xmlDocx.LoadXml("<rooting>" + xml + "</rooting>");

                XmlNamespaceManager xmlns = new XmlNamespaceManager(xmlDocx.NameTable);
                xmlns.AddNamespace("cte", "http://www.portalfiscal.inf.br/cte");

                var xmlKey = xmlDocx.SelectSingleNode("//cte:infCte", xmlns);
                if (xmlKey == null)
                {
                    return false;
                }
                else if (!string.IsNullOrEmpty(xmlKey.Attributes["Id"].InnerText))
                {
                    return true;
                }

            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Loads the text without the wrapper and looks for an infCFe element through a prefix
        /// bound to an empty namespace. A load failure or any exception gives false.
        /// </summary>
        private static bool isXmlCFe(string xml)
        {
            try
            {
                XmlDocument xmlDocx = new XmlDocument();
                xmlDocx.LoadXml(xml);

                var xmlns = new XmlNamespaceManager(xmlDocx.NameTable);
                xmlns.AddNamespace("CFe", "");

                var xmlKey = xmlDocx.SelectSingleNode("//CFe:infCFe", xmlns);
                if (xmlKey == null)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        private static bool IsXmlEventCfe(string xml)
        {
            try
            {
                XmlDocument xmlDocx = new XmlDocument();
                xmlDocx.LoadXml(xml);

                var xmlns = new XmlNamespaceManager(xmlDocx.NameTable);
                xmlns.AddNamespace("CFeCanc", "");

                var xmlKey = xmlDocx.SelectSingleNode("//CFeCanc:infCFe", xmlns);
                if (xmlKey == null)
                {
                    return false;
                }
                return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Recognises event documents in this order: a SOAP envelope Body anywhere gives false.
        /// Next an infEvento in the NFe namespace, then one in the CTe namespace, then an infCFe
        /// with a non-empty chCanc attribute each give true. An infCFe without chCanc makes the
        /// attribute lookup null and InnerText throws, which the outer catch turns into false.
        /// </summary>
        private static bool isXmlEvent(string xml)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml("<rooting>" + xml + "</rooting>");
                XmlNamespaceManager _xmlns = new XmlNamespaceManager(xmlDoc.NameTable);

                _xmlns.AddNamespace("procEventoNFe", "http://www.portalfiscal.inf.br/nfe");
                _xmlns.AddNamespace("evento", "http://www.portalfiscal.inf.br/nfe");

                //Testar se eh retorno do portal
                try
                {
                    _xmlns.AddNamespace("Envelope", "http://www.w3.org/2003/05/soap-envelope");
                    if (xmlDoc.SelectSingleNode("//Envelope:Body", _xmlns) != null)
                    {
                        return false;
                    }
                }
                catch (Exception) { }

                if (xmlDoc.SelectSingleNode("//procEventoNFe:infEvento", _xmlns) != null)
                {
                    return true;
                }

                _xmlns = new XmlNamespaceManager(xmlDoc.NameTable);
                _xmlns.AddNamespace("procEventoCTe", "http://www.portalfiscal.inf.br/cte");
                _xmlns.AddNamespace("eventoCTe", "http://www.portalfiscal.inf.br/cte");

                if (xmlDoc.SelectSingleNode("//procEventoCTe:infEvento", _xmlns) != null)
                {
                    return true;
                }

                _xmlns = new XmlNamespaceManager(xmlDoc.NameTable);
                _xmlns.AddNamespace("CFeCanc", string.Empty);

                var cancelElement = xmlDoc.SelectSingleNode("//CFeCanc:infCFe", _xmlns);
                if (!string.IsNullOrEmpty(cancelElement?.Attributes?["chCanc"].InnerText))
                {
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        /// <summary>
        /// True when the wrapped document contains an infInut element in the NFe namespace.
        /// </summary>
        private static bool isXmlInutNFe(string xml)
        {
            try
            {
                XmlDocument xmlDocx = new XmlDocument();
                xmlDocx.LoadXml("<rooting>" + xml + "</rooting>");

                var xmlns = new XmlNamespaceManager(xmlDocx.NameTable);
                xmlns.AddNamespace("retInutNFe", "http://www.portalfiscal.inf.br/nfe");

                var xmlKey = xmlDocx.SelectSingleNode("//retInutNFe:infInut", xmlns);
                if (xmlKey == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Retorna se o CNPJ emitente e destinatário estão na lista de fornecedores permitidos ao cliente do grupo
        /// </summary>
        /// <returns></returns>
        public bool XmlIsAllow(string cnpjEmit, string cnpjDest, string cnpjRem, string cnpjTom)
        {
            // Documents missing the emitter or the destination are always allowed, whatever the
            // restriction list holds.
            if (string.IsNullOrEmpty(cnpjEmit) || string.IsNullOrEmpty(cnpjDest))
            {
                return true;
            }

            // The test is containment, not equality: entry "12345678" allows emitter
            // "12345678000199". The first entry contained in the emitter, destination, rem or tom
            // allows the document, and rem and tom count only when present.
            if (!string.IsNullOrEmpty(this.RestrictsCnpjs))
            {
                var newLen = RestrictCnpjArray.Count();
                if (newLen == 0)
                {
                    return true;
                }
                for (int i = 0; i < newLen; i++)
                {
                    var rCnpj = RestrictCnpjArray[i];
                    if (cnpjEmit.Contains(rCnpj))
                    {
                        return true;
                    }
                    if (cnpjDest.Contains(rCnpj))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(cnpjRem) && cnpjRem.Contains(rCnpj))
                    {
                        return true;
                    }
                    if (!string.IsNullOrEmpty(cnpjTom) && cnpjTom.Contains(rCnpj))
                    {
                        return true;
                    }
                }
                // No entry matched any party, so the document is blocked.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exact-match check of one CNPJ against the restriction list: with entries ["12345678"],
        /// "12345678000199" is refused. When RestrictsCnpjs is null or empty everything is allowed.
        /// </summary>
        private bool CNPJAllowed(string cnpj)
        {
            if (!string.IsNullOrEmpty(this.RestrictsCnpjs))
            {
                if (string.IsNullOrEmpty(RestrictCnpjArray.FirstOrDefault(i => i == cnpj)))
                {
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// serve tanto para filtro mongoDB (query.Matches...); para pesquisar se contem a string em vez do filtro direto
        /// </summary>
        /// <returns></returns>
        private IMongoQuery QueryRestrictsCNPJs(EnumXmlType typeXml)
        {
            #region Cnpjs restritos
            // Returns null when there is nothing to restrict; callers test for null before ANDing.
            if (string.IsNullOrEmpty(this.RestrictsCnpjs))
            {
                return null;
            }

            var newLen = this.RestrictCnpjArray.Count();
            if (newLen == 0)
            {
                return null;
            }
            else
            {
                var sb = new List<IMongoQuery>();
                for (int i = 0; i < newLen; i++)
                {
                    var rCnpj = this.RestrictCnpjArray[i];

                    // Eight-character entries become regex matches, which succeed anywhere in the
                    // field, so "12345678" matches "12345678000199". Other entries must equal the
                    // field, and CTe queries also test CnpjTom and CnpjRem.
                    if (rCnpj.Length == 8)
                    {
                        sb.Add(Query.Matches("CnpjEmit", rCnpj));
                        sb.Add(Query.Matches("CnpjDest", rCnpj));

                        if (typeXml == EnumXmlType.CTe)
                        {
                            sb.Add(Query.Matches("CnpjTom", rCnpj));
                            sb.Add(Query.Matches("CnpjRem", rCnpj));
                        }
                    }
                    else
                    {
                        sb.Add(Query.EQ("CnpjDest", rCnpj));
                        sb.Add(Query.EQ("CnpjEmit", rCnpj));

                        if (typeXml == EnumXmlType.CTe)
                        {
                            sb.Add(Query.EQ("CnpjTom", rCnpj));
                            sb.Add(Query.EQ("CnpjRem", rCnpj));
                        }

                    }
                }
                // All clauses are ORed, so a document passes when any party field matches any
                // entry. Example for NFe with "12345678;99": Matches on CnpjEmit and CnpjDest for
                // the first entry, and EQ on CnpjDest and CnpjEmit for "99".
                return Query.Or(sb);
            }
            #endregion
        }

        #endregion

        #region NFCe From NFe mongo

        /// <summary>
        /// Temporary method to move NFCes sended on NFe person base to Persons NFCe base
        /// </summary>
        /// <param name="cnpjDataBaseName"></param>
        /// <returns></returns>
        public string MovingNFCeFromNFeToNFCe(string cnpjDataBaseName)
        {
            // Moves NFCe documents stored in a client's NFe collection into its NFCe collection
            // and returns one log line per moved document, also written to the console. A document
            // counts as NFCe when its InfNFeID has "65" at index 20. An InfNFeID shorter than 22
            // characters throws and ends the run.
            var mongoClient = MongoDbServer.GetDatabase(cnpjDataBaseName);
            var nFeCollec = mongoClient.GetCollection<NFe>(typeof(XmlLib.NFe.NFe).Name);
            var nFCeCollec = mongoClient.GetCollection<NFe>(XmlLib.EnumXmlType.NFCe.ToString());

            //log
            var sb = new StringBuilder();

            var nfes = nFeCollec.FindAll();
            foreach (var itemNFe in nfes)
            {
                if (itemNFe.InfNFeID.Substring(20, 2) == "65")
                {
                    // The document is removed from NFe before the NFCe collection is checked, so
                    // one already present in NFCe is only removed here and logged as "Already
                    // Exists".
                    var removed = nFeCollec.Remove(Query.EQ("_id", itemNFe.InfNFeID));

                    WriteConcernResult inserted = null;
                    var NFCeAlready = nFCeCollec.FindOne(Query.EQ("_id", itemNFe.InfNFeID));
                    if (NFCeAlready == null)
                    {
                        inserted = nFCeCollec.Insert(itemNFe);
                    }

                    var txt = string.Empty;
                    if (inserted != null)
                    {
                        txt = string.Format("{0}: Removido: {1} | Criado: {2}", itemNFe.InfNFeID, removed.Ok, inserted.Ok);
                    }
                    else
                    {
                        txt = string.Format("{0}: Removido: {1} | Criado: Already Exists", itemNFe.InfNFeID, removed.Ok);
                    }
                    Console.WriteLine(txt);
                    sb.AppendLine(txt);
                }
            }
            return sb.ToString();
        }

        #endregion

        #region NFe double insert mongo

        /// <summary>
        /// Temporary method to update XmlKeys values with base Value attribute in mongodb
        /// Some XmlKeys was inserted with double value of the real one
        /// </summary>
        /// <param name="cnpjDataBase"></param>
        public void CorrectingDoubleValueNFeNFCeCFe(string cnpjDataBase, ref AWSHelper.S3.S3Files S3Files)
        {
            //Buscando cliente
            var XmlType = EnumXmlType.NFe;
            // For each of the NFe, NFCe, NFSe and CFe collections, re-reads every document
            // uploaded on or after the cutoff below from its S3 copy and parses it again. When
            // Value differs, it sets Value from the parsed XML. Each document has its own try, so
            // a missing file or a parse error skips only that document, and progress goes to the
            // console.
            var mongoDBCollec = MongoDbServer.GetDatabase(cnpjDataBase);
            var mongoDBCollecNFe = mongoDBCollec.GetCollection<NFe>(XmlLib.EnumXmlType.NFe.ToString());
            var mongoDBCollecNFCe = mongoDBCollec.GetCollection<NFe>(XmlLib.EnumXmlType.NFCe.ToString());
            var mongoDBCollecNFSe = mongoDBCollec.GetCollection<NFe>(XmlLib.EnumXmlType.NFSe.ToString());
            var mongoDBCollecCFe = mongoDBCollec.GetCollection<CFe>(XmlLib.EnumXmlType.CFe.ToString());

            var upddate = new DateTime(2016, 05, 18);

            Console.WriteLine("NFe iniciando...");
            foreach (var nfe in mongoDBCollecNFe.AsQueryable().Where(i => i.UploadDate >= upddate))
            {
                try
                {
                    //get from s3
                    var xmlS3Path = this.XmlS3Path(cnpjDataBase, nfe.CnpjEmit, nfe.CnpjDest, nfe.YearEmission, nfe.MonthEmission, nfe.DayEmission, nfe.InfNFeID, XmlType);
                    // The file is looked up at the key XmlS3Path builds from the stored fields and
                    // the document's InfNFeID.
                    using (var stream = S3Files.DownloadXmlStream(xmlS3Path, true))
                    {
                        using (var sr = new System.IO.StreamReader(stream))
                        {
                            string _xml = sr.ReadToEnd();
                            string status = string.Empty;

                            try
                            {
                                //Removendo informações relativas ao encoding para que o xml seja desserializado corretamente
                                _xml = _xml.Remove(_xml.IndexOf("<?xml"), _xml.IndexOf("?>") + 2);
                            }
                            catch (Exception)
                            { }

                            IXmlMongoDB xmlInS3 = XmlLib.NFe.NFe.GetNFe(_xml, EnumXmlType.NFe, ref status);
                            // The update targets the _id read from the S3 copy and writes Value
                            // through BsonValue.Create.
                            if (xmlInS3.Value != nfe.Value)
                            {
                                mongoDBCollecNFe.Update(Query.EQ("_id", xmlInS3.InfNFeID), Update.Set("Value", BsonValue.Create(xmlInS3.Value)));
                                Console.WriteLine("Update chave: {0} | Antigo: {1} | Novo: {2}", xmlInS3.InfNFeID, nfe.Value, xmlInS3.Value);
                            }
                        }
                    }
                }
                catch (Exception)
                { }
            }

            // XmlType changes before each loop so that XmlS3Path builds that type's path layout;
            // the CFe loop also uses InfCFeID as the key.
            XmlType = EnumXmlType.NFCe;
            Console.WriteLine("NFCe iniciando...");
            foreach (var nfce in mongoDBCollecNFCe.AsQueryable().Where(i => i.UploadDate >= upddate))
            {
                try
                {
                    //get from s3
                    var xmlS3Path = this.XmlS3Path(cnpjDataBase, nfce.CnpjEmit, nfce.CnpjDest, nfce.YearEmission, nfce.MonthEmission, nfce.DayEmission, nfce.InfNFeID, XmlType);
                    using (var stream = S3Files.DownloadXmlStream(xmlS3Path, true))
                    {
                        using (var sr = new System.IO.StreamReader(stream))
                        {
                            string _xml = sr.ReadToEnd();
                            string status = string.Empty;

                            try
                            {
                                //Removendo informações relativas ao encoding para que o xml seja desserializado corretamente
                                _xml = _xml.Remove(_xml.IndexOf("<?xml"), _xml.IndexOf("?>") + 2);
                            }
                            catch (Exception)
                            { }

                            IXmlMongoDB xmlInS3 = XmlLib.NFe.NFe.GetNFe(_xml, EnumXmlType.NFCe, ref status);
                            if (xmlInS3.Value != nfce.Value)
                            {
                                mongoDBCollecNFCe.Update(Query.EQ("_id", xmlInS3.InfNFeID), Update.Set("Value", BsonValue.Create(xmlInS3.Value)));
                                Console.WriteLine("Update chave: {0} | Antigo: {1} | Novo: {2}", xmlInS3.InfNFeID, nfce.Value, xmlInS3.Value);
                            }
                        }
                    }
                }
                catch (Exception)
                { }
            }
            XmlType = EnumXmlType.NFSe;
            Console.WriteLine("NFSe iniciando...");
            foreach (var nfse in mongoDBCollecNFSe.AsQueryable().Where(i => i.UploadDate >= upddate))
            {
                try
                {
                    //get from s3
                    var xmlS3Path = this.XmlS3Path(cnpjDataBase, nfse.CnpjEmit, nfse.CnpjDest, nfse.YearEmission, nfse.MonthEmission, nfse.DayEmission, nfse.InfNFeID, XmlType);
                    using (var stream = S3Files.DownloadXmlStream(xmlS3Path, true))
                    {
                        using (var sr = new System.IO.StreamReader(stream))
                        {
                            string _xml = sr.ReadToEnd();
                            string status = string.Empty;

                            try
                            {
                                //Removendo informações relativas ao encoding para que o xml seja desserializado corretamente
                                _xml = _xml.Remove(_xml.IndexOf("<?xml"), _xml.IndexOf("?>") + 2);
                            }
                            catch (Exception)
                            { }

                            IXmlMongoDB xmlInS3 = XmlLib.NFe.NFe.GetNFSe(_xml, ref status);
                            if (xmlInS3.Value != nfse.Value)
                            {
                                mongoDBCollecNFSe.Update(Query.EQ("_id", xmlInS3.InfNFeID), Update.Set("Value", BsonValue.Create(xmlInS3.Value)));
                                Console.WriteLine("Update chave: {0} | Antigo: {1} | Novo: {2}", xmlInS3.InfNFeID, nfse.Value, xmlInS3.Value);
                            }
                        }
                    }
                }
                catch (Exception)
                { }
            }
            XmlType = EnumXmlType.CFe;
            Console.WriteLine("CFe iniciando...");
            foreach (var cfe in mongoDBCollecCFe.AsQueryable().Where(i => i.UploadDate >= upddate))
            {
                try
                {
                    //get from s3
                    var xmlS3Path = this.XmlS3Path(cnpjDataBase, cfe.CnpjEmit, cfe.CnpjDest, cfe.YearEmission, cfe.MonthEmission, cfe.DayEmission, cfe.InfCFeID, XmlType);
                    using (var stream = S3Files.DownloadXmlStream(xmlS3Path, true))
                    {
                        using (var sr = new System.IO.StreamReader(stream))
                        {
                            string _xml = sr.ReadToEnd();
                            string status = string.Empty;

                            try
                            {
                                //Removendo informações relativas ao encoding para que o xml seja desserializado corretamente
                                _xml = _xml.Remove(_xml.IndexOf("<?xml"), _xml.IndexOf("?>") + 2);
                            }
                            catch (Exception)
                            { }

                            IXmlMongoDB xmlInS3 = CFe.GetCFe(_xml, ref status);
                            if (xmlInS3.Value != cfe.Value)
                            {
                                mongoDBCollecCFe.Update(Query.EQ("_id", xmlInS3.InfCFeID), Update.Set("Value", BsonValue.Create(xmlInS3.Value)));
                                Console.WriteLine("Update chave: {0} | Antigo: {1} | Novo: {2}", xmlInS3.InfCFeID, cfe.Value, xmlInS3.Value);
                            }
                        }
                    }
                }
                catch (Exception)
                { }
            }
        }

        #endregion

        #region DbSet for reactive
        /// <summary>
        /// REactive Exentsions
        /// </summary>
        /// <returns></returns>
        public IQueryable<T> AsQueryable<T>(string dataBaseName, EnumXmlType xmlType, string collectionName = null)
        {
            // Uses collectionName when given, else TypeObject's name for xmlType. The queryable is
            // typed as T over a BsonDocument collection and runs only when enumerated.
            collectionName = string.IsNullOrEmpty(collectionName) ? TypeObject(xmlType) : collectionName;
            return MongoDbServer.GetDatabase(dataBaseName).GetCollection<BsonDocument>(collectionName).AsQueryable<T>();
        }
        #endregion

        #region Vindi
        /// <summary>
        /// Fixed database that holds the bill objects of every branch; each type and branch gets
        /// its own collection in it.
        /// </summary>
        private string DatabaseVindi { get { return "VindiMongoDb"; } }

        /// <summary>
        /// Collection name "{type name}.{branchId}": a type named Bill and branch 7 give "Bill.7".
        /// </summary>
        private string FormatBIllsVindiCollection(Type type, int branchId)
        {
            return string.Format("{0}.{1}", type.Name, branchId);
        }

        /// <summary>
        /// Drops the whole collection for T and branchId; the collectionType value serves only to
        /// fix T.
        /// </summary>
        public void RemoveCollection<T>(T collectionType, int branchId)
        {
            var mongoDBCollec = MongoDbServer.GetDatabase(DatabaseVindi).GetCollection<T>(FormatBIllsVindiCollection(typeof(T), branchId));
            mongoDBCollec.Drop();
        }

        /// <summary>
        /// Replaces the whole stored object whose _id is billId, inserting it when absent, so
        /// fields missing from bill are not kept.
        /// </summary>
        public void UpsertFromVindi<T>(T bill, int branchId, int billId)
        {
            var mongoDBCollec = MongoDbServer.GetDatabase(DatabaseVindi).GetCollection<T>(FormatBIllsVindiCollection(typeof(T), branchId));
            mongoDBCollec.Update(Query.EQ("_id", billId), Update.Replace<T>(bill), UpdateFlags.Upsert);
        }

        /// <summary>
        /// Removes the object with _id billId; a missing id removes nothing.
        /// </summary>
        public void DeleteFromVindi<T>(int branchId, int billId)
        {
            var mongoDBCollec = MongoDbServer.GetDatabase(DatabaseVindi).GetCollection<T>(FormatBIllsVindiCollection(typeof(T), branchId));
            mongoDBCollec.Remove(Query.EQ("_id", billId));
        }

        /// <summary>
        /// Reads through a BsonDocument collection and deserialises to T. Returns default(T) when
        /// no object has that _id.
        /// </summary>
        public T GetFromVindiById<T>(int branchId, int billId)
        {
            var mongoDBCollec = MongoDbServer.GetDatabase(DatabaseVindi).GetCollection<BsonDocument>(FormatBIllsVindiCollection(typeof(T), branchId));
            var result = mongoDBCollec.FindOneAs<T>(Query.EQ("_id", billId));
            return result;
        }

        /// <summary>
        /// Deferred queryable over every object of T stored for the branch.
        /// </summary>
        public IQueryable<T> AllFromVindi<T>(int branchId)
        {
            var mongoDBCollec = MongoDbServer.GetDatabase(DatabaseVindi).GetCollection<BsonDocument>(FormatBIllsVindiCollection(typeof(T), branchId));
            return mongoDBCollec.AsQueryable<T>();
        }
        #endregion

    }
}
