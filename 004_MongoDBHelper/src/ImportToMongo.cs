/*
 * Copies a client's fiscal documents from an Amazon SimpleDB domain into MongoDB, then re-upserts
 * CFe documents read back from MongoDB. ExportSimpleDBtoMongoDB pages through a SELECT filtered by
 * client CNPJ and fills one XmlSimpleDB per item by reflection. Each page goes to
 * InsertNFeToMongoDB, which uses the last character of ClientCNPJSimpleDBExacly to choose
 * NFeAddMongo or CTeAddMongo and the matching EnumXmlType for Mongov2.UpsertXml. Events attributes
 * skip that path and are upserted as NFeEvents straight away. Mongov2 must be assigned before an
 * export, and progress is written to the console and to per-domain text files in the application
 * base directory.
 */
using System;
using System.Collections.Generic;
using AWSHelper.SimpleDB;
using Amazon.SimpleDB;
using Amazon.SimpleDB.Model;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Threading;
using XmlLib;
using XmlLib.NFe;
using XmlLib.CTe;
using XmlLib.CFe;
using MongoDB.Driver.Linq;
using MongoDB.Driver;
using System.Globalization;
using Attribute = Amazon.SimpleDB.Model.Attribute;

namespace MongoDBHelper
{
    public class ImportToMongo
    {
        /// <summary>
        /// Builds a new settings object on every read, pairing CredentialImport with a fixed
        /// server. queringMongoDB uses it to open its own client, separate from Mongov2.
        /// </summary>
        public MongoClientSettings SettingsImport
        {
            get
            {
                MongoClientSettings settings = new MongoClientSettings();
                settings.Credentials = new MongoCredential[] { CredentialImport };
                settings.Server = new MongoServerAddress("mongodb-0.import.example", 27000);
                return settings;
            }
        }
        private MongoCredential CredentialImport
        {
            get
            {
                // A SCRAM-SHA-1 credential checked against the admin database.
                return MongoCredential.CreateScramSha1Credential("admin", "<mongo-user>", "<mongo-password>");
            }
        }
        /// <summary>
        /// Limite, define o limite de importações no SimpleDB
        /// </summary>
        private string limit = "1000";
        /// <summary>
        /// Insere arquivo no MongoDB
        /// </summary>
        /// <param name="listXmlSimple"></param>
        private void InsertNFeToMongoDB(List<XmlSimpleDB> listXmlSimple, string clientCnpj)
        {
            try
            {
                // ListNfe and ListCTe are shared fields that are reset on each call. Every branch
                // below overwrites them with the document it just built, so after the loop they
                // hold only the last NFe-like document and the last CTe.
                ListNfe = new NFe();
                ListCTe = new CTe();

                for (int i = 0; i < listXmlSimple.Count; i++)
                {
                    // Items with no emission year, or with a year of 1, 01 or 0001, are skipped
                    // entirely and never reach MongoDB.
                    if (!string.IsNullOrEmpty(listXmlSimple[i].AnoEmissao) && !(listXmlSimple[i].AnoEmissao == "1") && !(listXmlSimple[i].AnoEmissao == "01") && !(listXmlSimple[i].AnoEmissao == "0001"))
                    {
                        /*
                           O numero do ultimo digito da variável representa o tipo do arquivo
                           Valor  1 para arquivos do tipo NFe
                           Valor  2 para arquivos do tipo CTe
                           Valor  3 para arquivos do tipo NFSCe
                           Valor  4 para arquivos do tipo NFCe
                        */
                        /* Aqui tratamos a responsavel de gravar na coleção do monngo
                         * De acordo com o último caracter do CNPJ que passamos para esse método
                         */
                        if (listXmlSimple[i].ClientCNPJSimpleDBExacly.EndsWith("1"))
                        {
                            // The suffix checks are separate ifs, but a value ends in one
                            // character only, so at most one branch runs. The numeric type passed
                            // to NFeAddMongo sets XmlType, and the enum passed to UpsertXml must
                            // agree with it.
                            ListNfe = NFeAddMongo(listXmlSimple[i], listXmlSimple[i].ClientCNPJWithoutType, 1);
                            Mongov2.UpsertXml(ListNfe, ListNfe.ClientCnpj, EnumXmlType.NFe);
                        }

                        if (listXmlSimple[i].ClientCNPJSimpleDBExacly.EndsWith("2"))
                        {
                            // A suffix of 2 builds a CTe. Its ClientCnpj, like that of the
                            // NFe-like documents, comes from the item's ClientCNPJWithoutType.
                            ListCTe = CTeAddMongo(listXmlSimple[i], listXmlSimple[i].ClientCNPJWithoutType);
                            Mongov2.UpsertXml(ListCTe, ListCTe.ClientCnpj, EnumXmlType.CTe);
                        }

                        if (listXmlSimple[i].ClientCNPJSimpleDBExacly.EndsWith("3"))
                        {
                            // Example: a value ending in "3" calls NFeAddMongo with type 3, which
                            // sets XmlType to NFSCe, and the document is then upserted as NFSCe.
                            ListNfe = NFeAddMongo(listXmlSimple[i], listXmlSimple[i].ClientCNPJWithoutType, 3);
                            Mongov2.UpsertXml(ListNfe, ListNfe.ClientCnpj, EnumXmlType.NFSCe);
                        }

                        if (listXmlSimple[i].ClientCNPJSimpleDBExacly.EndsWith("4"))
                        {
                            ListNfe = NFeAddMongo(listXmlSimple[i], listXmlSimple[i].ClientCNPJWithoutType, 4);
                            Mongov2.UpsertXml(ListNfe, ListNfe.ClientCnpj, EnumXmlType.NFCe);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// The base directory of the running application. Every log and summary file of
        /// ExportSimpleDBtoMongoDB is created here, with the domain name in its file name.
        /// </summary>
        private static String path = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Imports one SimpleDB domain page by page and repeats while a page returns a NextToken.
        /// listXml and listCfe are recreated for each page, so after the loop listXml holds only
        /// the final page, and the CFe step uses the CNPJ of that page's first item. A null
        /// SimpleDB makes every select attempt fail, so the fourth error is thrown.
        /// </summary>
        public void ExportSimpleDBtoMongoDB(string domainClientDB, string clientCnpj, AmazonSimpleDBClient SimpleDB = null)
        {
            bool replicate = false;
            string NextToken = string.Empty;
            long totalImportadoSimpleDB = 0;
            List<XmlSimpleDB> listXml = null;
            List<CFe> listCfe = null;
            do
            {
                listXml = new List<XmlSimpleDB>();
                listCfe = new List<CFe>();
                SelectRequest selectRequest = new SelectRequest();
                // NextToken is empty for the first page. After that it carries the previous
                // response's token, so the same SELECT continues the listing.
                selectRequest.NextToken = NextToken;

                // Backticks in the domain and single quotes in the CNPJ are doubled so they stay
                // inside SimpleDB's quoted name and string literal. For example, a`b becomes a``b.
                // The LIKE has wildcards on both sides, so it matches any ClientCNPJ that contains
                // the CNPJ anywhere.
                string escapedDomain = (domainClientDB ?? string.Empty).Replace("`", "``");
                string escapedCnpj = (clientCnpj ?? string.Empty).Replace("'", "''");
                string text = "";
                text = string.Format($"SELECT * FROM `{escapedDomain}` WHERE  ClientCNPJ like '%{escapedCnpj}%' LIMIT {limit}");

                selectRequest.SelectExpression = text;
                var attempts = false;
                var attemptsCount = 0;
                SelectResponse response = null;
                Exception lastSelectError = null;
                // Tries the select up to four times with one second between failures; after the
                // last failure the error is thrown to the caller.
                do
                {
                    try
                    {
                        response = SimpleDB.Select(selectRequest);
                        attempts = false;
                        attemptsCount++;
                    }
                    catch (Exception ex)
                    {
                        lastSelectError = ex;
                        attempts = true;
                        attemptsCount++;
                        Thread.Sleep(1000);
                    }
                } while (attempts && attemptsCount < 4);

                if (attempts)
                {
                    throw lastSelectError;
                }

                // Only a response that carries a SelectResult is processed. Mapping, upserting,
                // logging, the console update and paging all happen inside this block.
                if (response != null && response.IsSetSelectResult())
                {
                    SelectResult selectResult = response.SelectResult;
                    int CountForProgress = selectResult.Item.Count;
                    for (int i = 0; i < CountForProgress; i++)
                    {
                        /*
                         * Tempos um Item
                         *  Que possui todos os campos do SimpleDB
                         * Mas chamamos de Attribute, vamos popular a classe
                         *      XmlSimpleDB que possui todos os campos que precisamos
                         * para salvar no Mongo
                         * essa classe objeto XmlSimpleDB nos auxiliará
                         */
                        Item item = selectResult.Item[i];
                        // One XmlSimpleDB is built per SimpleDB item. It is added to the page even
                        // if some attributes failed to map, and those properties keep their
                        // defaults.
                        XmlSimpleDB xml = new XmlSimpleDB();

                        int countItens = item.Attribute.Count;
                        for (int count = 0; count < countItens; count++)
                        {
                            Attribute att = item.Attribute[count];

                            Type type = typeof(XmlSimpleDB);

                            // Attributes that lack a name or a value are ignored.
                            if (att.IsSetName() && att.IsSetValue())
                            {
                                try
                                {
                                    // The Events value is not mapped onto xml. It is split on
                                    // commas, and for each entry an NFeEvents document is upserted
                                    // under clientCnpj. The document carries the split list and,
                                    // when the item has a valued InfNFeID attribute, that key.
                                    if (att.Name == "Events")
                                    {
                                        string[] eventos = att.Value.Split(',');
                                        var eventCount = eventos.Count();
                                        for (int eventCountStart = 0; eventCountStart < eventCount; eventCountStart++)
                                        {
                                            // Definimos o objeto NFe confome estamos fazendo para salvar no mongo
                                            NFe item2 = new NFe();

                                            item2.Events = eventos;
                                            // Checa se a variável while esta setada para salvar no mongo
                                            var keyAtt = item.Attribute.FirstOrDefault(a => a.Name == "InfNFeID" && a.IsSetValue());
                                            if (keyAtt != null && !string.IsNullOrEmpty(keyAtt.Value))
                                            {
                                                item2.InfNFeID = keyAtt.Value;
                                            }

                                            // Salva na coleção de NFe
                                            Mongov2.UpsertXml(item2, clientCnpj, EnumXmlType.NFeEvents);
                                        }
                                    }
                                    else
                                    {
                                        // The attribute name must match a string property of
                                        // XmlSimpleDB. A missing property makes GetProperty return
                                        // null and SetValue throw; a non-string property makes
                                        // SetValue throw. Either way, the catch below absorbs the
                                        // error.
                                        type.GetProperty(att.Name).SetValue(xml, att.Value, null); //fill class with using reflexion
                                    }
                                }
                                catch (Exception e)
                                {
                                    // The (ERRO) file is appended to only when the page list
                                    // already has at least one item; otherwise the failure passes
                                    // silently. In both cases mapping continues with the next
                                    // attribute.
                                    if (listXml.Count > 0)
                                    {
                                        StreamWriter sw = new StreamWriter(path + "\\" + domainClientDB + "(ERRO).txt", true);
                                        String NomeArquivo = "Erro de Importação na chave: " + listXml[0].InfNFeID + "  / " + e.Message;
                                        sw.WriteLine(NomeArquivo);
                                        sw.Close();
                                    }
                                }
                            }
                        }

                        listXml.Add(xml);
                    }

                    if (listXml.Count > 0)
                    {
                        InsertNFeToMongoDB(listXml, listXml[0].ClientCNPJWithoutType);
                    }
                    else
                    {
                        // An empty page records a (Dominio zerado) file holding the total imported
                        // so far. Opening and closing in append mode only creates the file, and
                        // WriteAllLines then replaces its content with one line.
                        StreamWriter sw = new StreamWriter(path + "\\" + domainClientDB + "(Dominio zerado).txt", true);
                        sw.Close();
                        string[] lines = { "Dominio " + domainClientDB + ", Quantidade de arquivos " + totalImportadoSimpleDB };
                        System.IO.File.WriteAllLines(path + "\\" + domainClientDB + "(Dominio zerado).txt", lines);
                    }

                    // Blanks the current console line, prints the running total, and moves the
                    // cursor back up one line. The next page then overwrites the same line instead
                    // of scrolling.
                    var consoleTop = Console.CursorTop;
                    Console.SetCursorPosition(0, Console.CursorTop);

                    Console.Write(new string(' ', Console.WindowWidth));

                    Console.SetCursorPosition(0, consoleTop);
                    // The total counts every item of every page, including items
                    // InsertNFeToMongoDB skipped for a missing year. For example, pages of 1000
                    // and 250 items give 1250.
                    totalImportadoSimpleDB = totalImportadoSimpleDB + listXml.Count;
                    Console.WriteLine($"Dominio: {domainClientDB} | Total Importado: {totalImportadoSimpleDB.ToString()}");
                    Console.SetCursorPosition(0, Console.CursorTop - 1);

                    // A non-empty token keeps the outer loop running for the next page. An empty
                    // token ends it.
                    if (!string.IsNullOrEmpty(response.SelectResult.NextToken))
                    {
                        replicate = true;
                        NextToken = response.SelectResult.NextToken;
                    }
                    else
                    {
                        NextToken = string.Empty;
                        replicate = false;
                    }
                }
            } while (replicate);

            // Descida para carregar o Cfe
            if (listXml.Count > 0)
            {
                // The CFe step runs only when the final page had items. It reads every CFe
                // document from the MongoDB database named by that CNPJ and upserts each one
                // through Mongov2 under clientCnpj.
                string cnpjClient = listXml[0].ClientCNPJWithoutType;
                listCfe = queringMongoDB(cnpjClient);
            }

            if (listCfe.Count > 0)
            {
                for (var i = 0; i < listCfe.Count; i++)
                {
                    Mongov2.UpsertXml(listCfe[i], clientCnpj, EnumXmlType.CFe);
                }
            }
            // Same create-then-overwrite pattern as above. The summary line combines the SimpleDB
            // item total with the CFe count.
            StreamWriter sw2 = new StreamWriter(path + "\\" + domainClientDB + ".txt", true);
            sw2.Close();
            string[] lines2 = { "Dominio " + domainClientDB + ", Quantidade de NFe, CTe, NFSe, NFCe e Eventos = " + totalImportadoSimpleDB + " & CFe = " + listCfe.Count };
            System.IO.File.WriteAllLines(path + "\\" + domainClientDB + ".txt", lines2);
        }
        /// <summary>
        /// Converts an XmlCFe read from MongoDB into a CFe document. Its XmlKey and InfCFeID both
        /// take the source _id.
        /// </summary>
        public CFe CfeAddMongo(XmlCFe cfe, string clientCnpj)
        {
            var cFeMongo = new CFe();

            //Dados do CFe para Tabela 
            cFeMongo.XmlKey = cfe._id;
            cFeMongo.YearEmission = cfe.YearEmission;
            cFeMongo.CnpjEmit = cfe.CnpjEmit;

            // n sei pq converter essa data
            var dt = DateTime.ParseExact(cfe.EmissionDate.ToString(), "yyyyMMdd", CultureInfo.InvariantCulture);
            cFeMongo.EmissionDate = dt;

            cFeMongo.DayEmission = cfe.DayEmission;
            cFeMongo.MonthEmission = cfe.MonthEmission;
            cFeMongo.NumNFe = cfe.NumNFe;
            cFeMongo.NumCFe = cfe.NumCFe;
            cFeMongo.SerieSat = cfe.SerieSat;
            cFeMongo.InfCFeID = cfe._id;
            DateTime UploadDate = DateTime.Now;
            if (!string.IsNullOrEmpty(cfe.UploadDate))
            {
                try
                {
                    // The day is read at 0–1, the month at 3–4 and the year at 6–9, so a
                    // dd/MM/yyyy layout fits whatever the separator. Characters after index 9 are
                    // ignored. Non-numeric parts or an impossible date fall into the empty catch,
                    // and DateTime.Now is kept.
                    if (cfe.UploadDate.Length >= 10)
                    {
                        UploadDate = new DateTime(Convert.ToInt32(cfe.UploadDate.Substring(6, 4)), Convert.ToInt32(cfe.UploadDate.Substring(3, 2)), Convert.ToInt32(cfe.UploadDate.Substring(0, 2)));
                    }
                }
                catch (Exception)
                {
                }
            }
            cFeMongo.UploadDate = UploadDate;
            cFeMongo.Value = cfe.Value;
            // Tipo CFe enumerator 5
            cFeMongo.XmlType = EnumXmlType.CFe;
            cFeMongo.ClientCnpj = clientCnpj;
            // An empty fantasy name falls back to the plain name, for both the recipient and the
            // issuer.
            if (!String.IsNullOrEmpty(cfe.FantasyNameDest))
            {
                cFeMongo.FantasyNameDest = cfe.FantasyNameDest;
            }
            else
            {
                cFeMongo.FantasyNameDest = cfe.NameDest;
            }
            if (!String.IsNullOrEmpty(cfe.FantasyNameEmit))
            {
                cFeMongo.FantasyNameEmit = cfe.FantasyNameEmit;
            }
            else
            {
                cFeMongo.FantasyNameEmit = cfe.NameEmit;
            }
            // CnpjDest and the two company names are copied only when they are non-empty;
            // otherwise they keep CFe's defaults.
            if (!String.IsNullOrEmpty(cfe.CnpjDest))
            {
                cFeMongo.CnpjDest = cfe.CnpjDest;
            }
            if (!String.IsNullOrEmpty(cfe.CompanyNameDest))
            {
                cFeMongo.CompanyNameDest = cfe.CompanyNameDest;
            }
            if (!String.IsNullOrEmpty(cfe.CompanyNameEmit))
            {
                cFeMongo.CompanyNameEmit = cfe.CompanyNameEmit;
            }
            return cFeMongo;
        }
        /// <summary>
        /// type picks XmlType: 1 gives NFe, 3 gives NFSCe and 4 gives NFCe; any other value leaves
        /// XmlType at its default. Any conversion error is rethrown with HelpLink set to the
        /// InfNFeID, so the failing record can be identified.
        /// </summary>
        public NFe NFeAddMongo(XmlSimpleDB nfe, string clientCnpj, int type)
        {
            try
            {
                var NFeMongo = new NFe();
                NFeMongo.InfNFeID = nfe.InfNFeID;
                NFeMongo.ClientCnpj = clientCnpj;
                // Convert.ToInt32 returns 0 for null but throws on non-numeric text.
                // Convert.ToDateTime gives DateTime.MinValue for null and otherwise parses with
                // the current culture.
                NFeMongo.YearEmission = Convert.ToInt32(nfe.AnoEmissao);
                NFeMongo.DayEmission = Convert.ToInt32(nfe.DiaEmissao);
                NFeMongo.MonthEmission = Convert.ToInt32(nfe.MesEmissao);
                NFeMongo.EmissionDate = Convert.ToDateTime(nfe.DataEmissao);
                NFeMongo.CnpjEmit = nfe.CNPJemit;
                NFeMongo.CnpjDest = nfe.CNPJdest;
                int numNFe = 0;
                // An unparsable NumNFe becomes 0 instead of throwing.
                int.TryParse(nfe.NumNFe, out numNFe);
                NFeMongo.NumNFe = numNFe;
                NFeMongo.FantasyNameDest = nfe.NomeFantasiaDest;
                NFeMongo.FantasyNameEmit = nfe.NomeFantasiaEmit;
                NFeMongo.CompanyNameDest = nfe.RazaoSocialDest;
                NFeMongo.CompanyNameEmit = nfe.RazaoSocialEmit;
                DateTime UploadDate = DateTime.Now;
                if (!string.IsNullOrEmpty(nfe.UploadDate))
                {
                    // UploadDate must be exactly ten characters, with the year at 0–3, the month
                    // at 5–6 and the day at 8–9, as in yyyy-MM-dd. Any other length keeps the
                    // current time, and non-numeric parts throw into the catch below.
                    if (nfe.UploadDate.Length == 10)
                    {
                        UploadDate = new DateTime(Convert.ToInt32(nfe.UploadDate.Substring(0, 4)), Convert.ToInt32(nfe.UploadDate.Substring(5, 2)), Convert.ToInt32(nfe.UploadDate.Substring(8, 2)));
                    }
                }
                NFeMongo.UploadDate = UploadDate;
                NFeMongo.XmlKey = nfe.InfNFeID;
                double valor = 0;
                if (!string.IsNullOrEmpty(nfe.ValorNFe))
                {
                    // A doubled dot is collapsed before parsing. TryParse uses the current culture
                    // and leaves 0 when the text still does not parse.
                    double.TryParse(nfe.ValorNFe.Replace("..", "."), out valor);
                }

                NFeMongo.Value = valor;
                if (type == 1)
                {
                    NFeMongo.XmlType = EnumXmlType.NFe;
                }

                if (type == 3)
                {
                    NFeMongo.XmlType = EnumXmlType.NFSCe;
                }

                if (type == 4)
                {
                    NFeMongo.XmlType = EnumXmlType.NFCe;
                }

                NFeMongo.StatusSolvobex = nfe.StatusSolvobex;
                NFeMongo.ObsSolvobex = nfe.ObsSolvobex;
                NFeMongo.UserAlter = nfe.UserAlter;
                return NFeMongo;
            }
            catch (Exception e)
            {
                e.HelpLink = nfe.InfNFeID;
                throw e;
            }
        }
        /// <summary>
        /// Builds a CTe from an XmlSimpleDB. The integer and date conversions follow the same rules
        /// as NFeAddMongo, and XmlType is always CTe. Failures are rethrown with HelpLink set to
        /// the InfCTeID.
        /// </summary>
        public CTe CTeAddMongo(XmlSimpleDB cte, string clientCnpj)
        {
            try
            {
                var CTeMongo = new CTe
                {
                    ClientCnpj = clientCnpj,
                    InfNFeID = cte.InfNFeID,
                    InfCTeID = cte.InfCTeID,
                    YearEmission = Convert.ToInt32(cte.AnoEmissao),
                    MonthEmission = Convert.ToInt32(cte.MesEmissao),
                    DayEmission = Convert.ToInt32(cte.DiaEmissao)
                };
                DateTime UploadDate = DateTime.Now;
                if (!string.IsNullOrEmpty(cte.UploadDate))
                {
                    if (cte.UploadDate.Length == 10)
                    {
                        UploadDate = new DateTime(Convert.ToInt32(cte.UploadDate.Substring(0, 4)), Convert.ToInt32(cte.UploadDate.Substring(5, 2)), Convert.ToInt32(cte.UploadDate.Substring(8, 2)));
                    }
                }
                CTeMongo.CnpjEmit = cte.CNPJemit;
                CTeMongo.FantasyNameEmit = cte.NomeFantasiaEmit;
                CTeMongo.FantasyNameDest = cte.NomeFantasiaDest;
                CTeMongo.CompanyNameDest = cte.RazaoSocialDest;
                CTeMongo.CompanyNameEmit = cte.RazaoSocialEmit;
                CTeMongo.CnpjDest = cte.CNPJdest;
                CTeMongo.EmissionDate = Convert.ToDateTime(cte.DataEmissao);
                CTeMongo.XmlType = EnumXmlType.CTe;
                return CTeMongo;
            }
            catch (Exception e)
            {
                e.HelpLink = cte.InfCTeID;
                throw e;
            }
        }
        /// <summary>
        /// Opens a new client with SettingsImport, uses the CNPJ as the database name, and reads
        /// every document of its CFe collection as XmlCFe. Each document is converted with its own
        /// ClientCnpj. A missing or empty collection gives an empty list.
        /// </summary>
        private List<CFe> queringMongoDB(string cnpjClient)
        {
            string dominio = cnpjClient;
            MongoClient _client = new MongoClient(SettingsImport);
            MongoServer _server = _client.GetServer();
            MongoDatabase _database = _server.GetDatabase(dominio);
            List<CFe> engine = new List<CFe>();
            //pega a coleção pra ser usada apartir do mongodb
            string collection = "CFe";
            var c = _database.GetCollection<XmlCFe>(collection).AsQueryable();
            //Pegar o xml já tratado pro Mongo
            var query = from b in c select b;
            foreach (XmlCFe xmlSimpleDb in query)
            {
                engine.Add(CfeAddMongo(xmlSimpleDb, xmlSimpleDb.ClientCnpj));
            }
            return engine;
        }
        /// <summary>
        /// Keeps characters 0–3 and 5–6 and joins them with a dash, so input in yyyy-MM-dd layout
        /// yields yyyy-MM. Input shorter than seven characters throws ArgumentOutOfRangeException.
        /// </summary>
        private string DateFormatMongoDB(string date)
        {
            var year = date.Substring(0, 4);
            var mounth = date.Substring(5, 2);
            return year + "-" + mounth;
        }
        /// <summary>
        /// Must be set before ExportSimpleDBtoMongoDB, because every upsert in this class goes
        /// through it.
        /// </summary>
        public MongoDBV2 Mongov2 { get; set; }
        private NFe ListNfe;
        private CTe ListCTe;
    }
}
