/*
 * Stores XML documents: each one is validated and parsed through the MongoDB helper, given a
 * folder path by its document type, uploaded to S3, written to local folders as fallback or
 * backup, and finally upserted into MongoDB. SaveXmlToS3FolderAndMongoDb and
 * SaveXmlToS3FolderAndMongoDbV2 run that pipeline for a single XML, and UploadXmls feeds a batch
 * through the first one with a few tries per item. Folder roots come from app settings and
 * behaviour switches from ISettingService, both read again on each use. When CustomerToPass is
 * set, it is copied onto every factory that AWSFactory resolves, and the closing log lines read
 * its CustomerID and SessionGuid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;

namespace Logic.Amazon
{
    using System.Configuration;

    using MongoDBHelper;
    using AWSHelper.S3;
    using AWSHelper.SimpleDB;

    using Setting;

    using Logging;

    using Newtonsoft.Json;

    public class Uploading
    {
        private ILogService loggingService;
        /// <summary>
        /// Resolved from the container on first read and then reused for the lifetime of this
        /// instance.
        /// </summary>
        public ILogService LoggingService
        {
            get
            {
                if (this.loggingService == null)
                {
                    this.loggingService = Infrastructure.IoC.Resolve<ILogService>();
                }

                return this.loggingService;
            }
        }

        private Data.Customer customerTopass;

        public Data.Customer CustomerToPass
        {
            get
            {
                return this.customerTopass;
            }

            set
            {
                this.customerTopass = value;
            }
        }

        /// <summary>
        /// Goes through AWSFactory, so every read resolves the factory again and reapplies
        /// CustomerToPass.
        /// </summary>
        public IMongoDBV2 MongoV2
        {
            get
            {
                return AWSFactory.MongoDb;
            }
        }

        private string sessionGuid = null;
        public string SessionGuid
        {
            get
            {
                return sessionGuid;
            }
            set
            {
                sessionGuid = value;
            }
        }

        /// <summary>
        /// Resolves the factory from the container on every access; when CustomerToPass is not null
        /// its CurrentCustomer is assigned before the factory is returned, otherwise the factory is
        /// returned as resolved.
        /// </summary>
        public IAWSnMongoDBFactory AWSFactory
        {
            get
            {
                if (this.CustomerToPass != null)
                {
                    var factory = Infrastructure.IoC.Resolve<IAWSnMongoDBFactory>();
                    factory.CurrentCustomer = this.CustomerToPass;

                    return factory;
                }

                return Infrastructure.IoC.Resolve<IAWSnMongoDBFactory>();
            }
        }

        private static string xmlName = null;

        /// <summary>
        /// Directory pra salvar os backups dos xmls que estão sendo salvos no S3
        /// </summary>
        public static string CofreFolderSuccess
        {
            // Read from app settings on every access and concatenated directly with the relative
            // document path, with no separator added between them.
            get
            {
                return ConfigurationManager.AppSettings["tempSuccess"];
            }
        }

        /// <summary>
        /// In this class it is read only by the closing log lines of the two save methods.
        /// </summary>
        public string cnpjorcpf = null;
        public string CNPJorCPF
        {
            get
            {
                return cnpjorcpf;
            }
            set
            {
                cnpjorcpf = value;
            }
        }

        /// <summary>
        /// Faz upload do xml apenas, método utilizado por exemplo no upload via api, onde o cnpj do cliente vem da csc. Igual seria num upload via web.
        /// </summary>
        /// <param name="xml">Xml</param>
        /// <param name="status">Saída de status</param>
        /// <param name="pathSaveFile">path</param>
        /// <param name="fileName">Nome do arquivo</param>
        /// <returns>Se upload deu certo</returns>
        public bool SaveXmlToS3FolderAndMongoDb(string xml, out string status, out string pathSaveFile, out string fileName, string clientCnpj, DateTime? onlyUploadXmlsThatDateIsMoreThan, bool saveInSuccessPath, bool forceSave)
        {
            // The outputs start empty so every early return leaves them assigned; they are filled
            // only once the path is built.
            pathSaveFile = string.Empty;
            fileName = string.Empty;
            bool success = true;

            var tipo = XmlLib.EnumXmlType.NFe;

            XmlLib.IXmlMongoDB nfe = null;

            bool isvalid = this.MongoV2.IsXmlValid(xml, out status, out nfe, out tipo);
            // Input rejected by IsXmlValid counts as handled: true comes back with whatever status
            // it set, and nothing is stored.
            if (!isvalid)
            {
                return true; // Is Valid False era retornado quando Cnpj não tinha autorizacao a principio não precisa mais.
            }

            // Nova validação, verificar se o Cnpj Emit, Dest, Rem e Tom do XML existe no nosso sistema
            if (!this.MongoV2.XmlIsAllow(nfe.CnpjEmit, nfe.CnpjDest, nfe.CnpjRem, nfe.CnpjTom))
            {
                // When XmlIsAllow rejects the four tax IDs, the XML is skipped and reported as
                // success with nothing stored.
                return true;
            }

            // A non-empty validation status skips all storage, and control falls through to the
            // final return false.
            if (string.IsNullOrEmpty(status))
            {
                nfe.UploadDate = DateTime.Now;

                // With a cutoff one day after the emission date, an NFe returns true unstored,
                // while an EVENTO passes regardless of date; Convert.ToDateTime throws on an
                // unparsable EmissionDate and nothing here catches it.
                if (onlyUploadXmlsThatDateIsMoreThan != null)
                {
                    DateTime convertedDate = Convert.ToDateTime(nfe.EmissionDate);
                    if (convertedDate < onlyUploadXmlsThatDateIsMoreThan && tipo != XmlLib.EnumXmlType.EVENTO)
                    {
                        return true;
                    }
                }

                string path = string.Empty;

                // NFSE paths are keyed by the emitter's tax ID, CTE and the default (NFE) paths by
                // the recipient's, and events only by their event ID.
                if (tipo == XmlLib.EnumXmlType.NFSe)
                {
                    path = AWSHelper.AwsHelperUtility.MountingS3XmlPathUnused(clientCnpj, nfe.CnpjEmit, nfe.YearEmission.ToString(), nfe.MonthEmission.ToString(), nfe.XmlKey, @"\", ref fileName);
                }
                else if (tipo == XmlLib.EnumXmlType.CTe)
                {
                    path = AWSHelper.AwsHelperUtility.MountingS3XmlPath(true, clientCnpj, nfe.CnpjDest, nfe.YearEmission.ToString(), nfe.MonthEmission.ToString(), nfe.DayEmission.ToString(), nfe.XmlKey, @"\", out fileName);
                }
                else if (tipo == XmlLib.EnumXmlType.EVENTO)
                {
                    path = AWSHelper.AwsHelperUtility.MountingS3XmlPathEvent(clientCnpj, nfe.InfEventID, @"\", out fileName);
                }
                else
                {
                    path = AWSHelper.AwsHelperUtility.MountingS3XmlPath(false, clientCnpj, nfe.CnpjDest, nfe.YearEmission.ToString(), nfe.MonthEmission.ToString(), nfe.DayEmission.ToString(), nfe.XmlKey, @"\", out fileName);
                }

                // Spaces are removed from the relative path only; fileName is joined afterwards
                // unchanged.
                path = path.Replace(" ", "");

                string basePath = ConfigurationManager.AppSettings["cloudBerrySendS3"];
                // The same relative path is reused under three roots: the upload folder here, the
                // success backup folder below, and the tmpCofreAllFiles folder.
                pathSaveFile = basePath + path;

                string pathFull = pathSaveFile + "\\" + fileName;

                // Caminho de backup na máquina local
                string pathCofreAllFilesToSuccess = CofreFolderSuccess + path;
                string pathFullCofreSuccess = pathCofreAllFilesToSuccess + "\\" + fileName;

                // With saveInSuccessPath on, DontSaveAgain enabled and forceSave off, an existing
                // copy in the success folder is taken as already stored and reported as success
                // without uploading again.
                if (saveInSuccessPath && Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("SimpleDB.DontSaveAgain")
                        && !forceSave && File.Exists(pathFullCofreSuccess))
                {
                    return true;
                }

                string path2 = string.Empty;
                string pathFull2 = string.Empty;

                // path2 and pathFull2 mirror the upload paths with the base folder replaced by the
                // tmpCofreAllFiles folder; a copy lands there after a successful upsert, so
                // finding it also skips the XML. Errors here are only logged, and the paths may
                // then stay empty.
                try
                {
                    path2 = pathSaveFile.Replace(ConfigurationManager.AppSettings["cloudBerrySendS3"], ConfigurationManager.AppSettings["tmpCofreAllFiles"]);
                    pathFull2 = pathFull.Replace(ConfigurationManager.AppSettings["cloudBerrySendS3"], ConfigurationManager.AppSettings["tmpCofreAllFiles"]);

                    if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("SimpleDB.DontSaveAgain")
                        && !forceSave && File.Exists(pathFull2))
                    {
                        return true;
                    }
                }
                catch (Exception ex2)
                {
                    if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.SaveCofreLog"))
                    {
                        LoggingService.InsertLog(LogTypeEnum.GeneralMeaning, string.Format("Url: {0} Catch SaveXmlToS3FolderAndMongoDb: Verify in tmpCofreAllFiles - {1}", HttpContext.Current?.Request.Url.AbsoluteUri, ex2.Message), ex2);
                    }
                }

                // Set before the upsert, which receives the same value as its key argument.
                nfe.ClientCnpj = clientCnpj;

                // ex receives any S3 error and is only reported in the closing log. The S3 key is
                // pathFull with the base folder replaced by "Cofre/" and backslashes turned into
                // slashes: with base C:\Send\ and relative path a\b, C:\Send\a\b\k.xml becomes
                // Cofre/a/b/k.xml.
                Exception ex = null;
                // Faz o upload do aponeXml para o S3
                bool successS3Upload = AWSFactory.S3Files.UploadFileS3Task(pathFull, pathFull.Replace(basePath, "Cofre/").Replace(@"\", "/"), null, out ex, xml);

                bool successSalvarNaMaquina = false;

                // When S3 fails the XML is written under the upload folder instead. The condition
                // triesNumber <= 3 allows four attempts: after the fourth failure triesNumber is
                // 4, the loop ends, and the last exception is thrown to the caller.
                if (!successS3Upload)
                {
                    int triesNumber = 0;
                    Exception exUploadS3 = null;
                    do
                    {
                        triesNumber++;

                        try
                        {

                            if (!Directory.Exists(pathSaveFile))
                            {
                                Directory.CreateDirectory(pathSaveFile);
                            }

                            using (StreamWriter sw = new StreamWriter(pathFull))
                            {
                                sw.Write(xml);
                                sw.Close();
                                successSalvarNaMaquina = true;
                            }
                        }
                        catch (Exception exCatch)
                        {
                            if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.SaveCofreLog"))
                            {
                                LoggingService.InsertLog(LogTypeEnum.GeneralMeaning, string.Format("Url: {0} Catch SaveXmlToS3FolderAndMongoDb: !successS3Upload triesNumber: {1} - {2}", HttpContext.Current?.Request.Url.AbsoluteUri, triesNumber, exCatch.Message), exCatch);
                            }
                            successSalvarNaMaquina = false;
                            exUploadS3 = exCatch;
                        }


                    } while (successSalvarNaMaquina == false && triesNumber <= 3);

                    if (successSalvarNaMaquina == false)
                    {
                        throw exUploadS3;
                    }
                }
                else if (saveInSuccessPath)
                {
                    // Reached only after a successful S3 upload; this copy is the file the
                    // DontSaveAgain check above looks for, and a failure writing it is rethrown
                    // after logging.
                    try
                    {
                        if (!Directory.Exists(pathCofreAllFilesToSuccess))
                        {
                            Directory.CreateDirectory(pathCofreAllFilesToSuccess);
                        }


                        using (StreamWriter sw = new StreamWriter(pathFullCofreSuccess))
                        {
                            sw.Write(xml);
                            sw.Close();
                        }
                    }
                    catch (Exception exCatch)
                    {
                        if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.SaveCofreLog"))
                        {
                            LoggingService.InsertLog(LogTypeEnum.GeneralMeaning, string.Format("Url: {0} Catch SaveXmlToS3FolderAndMongoDb: saveInSuccessPath - {1}", HttpContext.Current?.Request.Url.AbsoluteUri, exCatch.Message), exCatch);
                        }

                        throw;
                    }
                }

                // Se o upload do xml foi feito pelo menos em um lugar
                if (successSalvarNaMaquina || successS3Upload)
                {

                    // Reached with either the S3 object or the local file in place, and with an
                    // empty validation status.
                    bool upsertSuccess = this.MongoV2.UpsertXml(nfe, nfe.ClientCnpj, tipo);
                    if (!upsertSuccess && string.IsNullOrEmpty(status))
                    {
                        status = "Error Upload MongoDB"; // Se tinha ML ok, se status já estava com algum erro, continua com o erro original
                    }

                    // On upsert failure the success-folder copy is deleted so that a later call is
                    // not skipped as already stored; the S3 object or local file is left as is.
                    if (!upsertSuccess)
                    {
                        if (saveInSuccessPath && successS3Upload && File.Exists(pathFullCofreSuccess))
                        {
                            File.Delete(pathFullCofreSuccess);
                        }

                        return false;
                    }

                    // The tmpCofreAllFiles copy is written only after a successful upsert and is
                    // what the earlier existence check tests; failing to write it is logged and
                    // does not change the result.
                    if (upsertSuccess)
                    {

                        try
                        {
                            if (!Directory.Exists(path2))
                            {
                                Directory.CreateDirectory(path2);
                            }

                            using (StreamWriter sw = new StreamWriter(pathFull2))
                            {
                                sw.Write(xml);
                                sw.Close();
                            }
                        }
                        catch (Exception exCatch)
                        {
                            if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.SaveCofreLog"))
                            {
                                LoggingService.InsertLog(LogTypeEnum.GeneralMeaning, string.Format("Url: {0} Catch SaveXmlToS3FolderAndMongoDb: Save in tmpCofreAllFiles - {1}", HttpContext.Current?.Request.Url.AbsoluteUri, exCatch.Message), exCatch);
                            }
                        }
                    }
                }
                else
                {
                    // Neither store succeeded: status gets a generic error unless it already holds
                    // one, and false is returned.
                    if (string.IsNullOrEmpty(status))
                    {
                        status = "Error Upload";
                    }
                    if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.SaveCofreLog"))
                    {
                        LoggingService.InsertLog(LogTypeEnum.GeneralMeaning, string.Format("Url: {0} SaveXmlToS3FolderAndMongoDb: Error Upload", HttpContext.Current?.Request.Url.AbsoluteUri));
                    }

                    return false;
                }

                // Any exception while logging, including one from a null CustomerToPass, is
                // swallowed so it cannot change the result.
                try
                {
                    if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.SaveCofreLog"))
                    {
                        LoggingService.InsertLog(LogTypeEnum.GeneralMeaning, $"Url: {HttpContext.Current?.Request.Url.AbsoluteUri} SaveXmlToS3FolderAndMongoDb CustomerID: {CustomerToPass.CustomerID}, SessionGuid: {SessionGuid}, Xml key: {nfe.XmlKey}, Event: {nfe.InfEventID}, of ClientCNPJ: {CNPJorCPF}, Directly to S3: {successS3Upload}, Message Error S3: {ex?.Message}", ex);
                    }
                }
                catch (Exception ex2)
                {

                }

                // success is never reassigned after its initial value, so this path returns true.
                return success;
            }

            // Reached only when IsXmlValid left a non-empty status.
            return false;
        }

        /// <summary>
        /// Runs the same pipeline as SaveXmlToS3FolderAndMongoDb with these differences: a
        /// non-empty validation status returns false at once, CONSULTA documents skip XmlIsAllow,
        /// NFSe paths use InfNFeID instead of XmlKey, no path or file name is handed back, and the
        /// local fallback after an S3 failure runs only while the TryToSaveLocalIfS3Fails setting
        /// is true, which is its default.
        /// </summary>
        public bool SaveXmlToS3FolderAndMongoDbV2(string xml, out string status, string clientCnpj, DateTime? onlyUploadXmlsThatDateIsMoreThan, bool saveInSuccessPath, bool forceSave = false)
        {
            XmlLib.EnumXmlType tipo;

            XmlLib.IXmlMongoDB nfe;

            bool isvalid = this.MongoV2.IsXmlValid(xml, out status, out nfe, out tipo);
            if (!isvalid)
            {
                return true; // Is Valid False era retornado quando Cnpj não tinha autorizacao a principio não precisa mais.
            }

            if (!string.IsNullOrEmpty(status)) return false;

            // Nova validação, verificar se o Cnpj Emit, Dest, Rem e Tom do XML existe no nosso sistema
            if (nfe.XmlType != XmlLib.EnumXmlType.CONSULTA && !this.MongoV2.XmlIsAllow(nfe.CnpjEmit, nfe.CnpjDest, nfe.CnpjRem, nfe.CnpjTom))
            {
                return true;
            }

            // Stamped before the date filter and path building, so the upserted document carries
            // the time this call began storing it.
            nfe.UploadDate = DateTime.Now;

            if (onlyUploadXmlsThatDateIsMoreThan != null)
            {
                DateTime convertedDate = Convert.ToDateTime(nfe.EmissionDate);
                if (convertedDate < onlyUploadXmlsThatDateIsMoreThan && tipo != XmlLib.EnumXmlType.EVENTO)
                {
                    return true;
                }
            }

            // Starts as null because the NFSe path helper takes it by ref, while the other helpers
            // assign it through out.
            string fileName = null;
            string path;
            if (tipo == XmlLib.EnumXmlType.NFSe)
            {
                path = AWSHelper.AwsHelperUtility.MountingS3XmlPathUnused(clientCnpj, nfe.CnpjEmit, nfe.YearEmission.ToString(), nfe.MonthEmission.ToString(), nfe.InfNFeID, @"\", ref fileName);
            }
            else if (tipo == XmlLib.EnumXmlType.CTe)
            {
                path = AWSHelper.AwsHelperUtility.MountingS3XmlPath(true, clientCnpj, nfe.CnpjDest, nfe.YearEmission.ToString(), nfe.MonthEmission.ToString(), nfe.DayEmission.ToString(), nfe.XmlKey, @"\", out fileName);
            }
            else if (tipo == XmlLib.EnumXmlType.EVENTO)
            {
                path = AWSHelper.AwsHelperUtility.MountingS3XmlPathEvent(clientCnpj, nfe.InfEventID, @"\", out fileName);
            }
            else
            {
                path = AWSHelper.AwsHelperUtility.MountingS3XmlPath(false, clientCnpj, nfe.CnpjDest, nfe.YearEmission.ToString(), nfe.MonthEmission.ToString(), nfe.DayEmission.ToString(), nfe.XmlKey, @"\", out fileName);
            }

            path = path.Replace(" ", "");


            string basePath = ConfigurationManager.AppSettings["cloudBerrySendS3"];


            string pathSaveFile = basePath + path;
            string pathFull = pathSaveFile + @"\" + fileName;

            // Caminho de backup na máquina local
            string pathCofreAllFilesToSuccess = CofreFolderSuccess + path;
            string pathFullCofreSuccess = pathCofreAllFilesToSuccess + @"\" + fileName;
            // All four conditions must hold to skip: success path requested, not forced,
            // DontSaveAgain on, and the success copy already present.
            if (saveInSuccessPath && !forceSave && Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("SimpleDB.DontSaveAgain")
                    && File.Exists(pathFullCofreSuccess))
            {
                return true;
            }

            #region Salvar no "tmpCofreAllFiles"

            string path2 = string.Empty;
            string pathFull2 = string.Empty;

            // Any error while building path2 or checking for the copy is only logged; processing
            // goes on, and the later tmpCofreAllFiles write then works with whatever path2 holds.
            try
            {
                path2 = pathSaveFile.Replace(ConfigurationManager.AppSettings["cloudBerrySendS3"], ConfigurationManager.AppSettings["tmpCofreAllFiles"]);
                pathFull2 = pathFull.Replace(ConfigurationManager.AppSettings["cloudBerrySendS3"], ConfigurationManager.AppSettings["tmpCofreAllFiles"]);

                if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("SimpleDB.DontSaveAgain")
                        && !forceSave && File.Exists(pathFull2))
                {
                    return true;
                }
            }
            catch (Exception ex2)
            {
                if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.SaveCofreLog"))
                {
                    LoggingService.InsertLog(LogTypeEnum.GeneralMeaning, $"Url: {HttpContext.Current?.Request.Url.AbsoluteUri} Catch SaveXmlToS3FolderAndMongoDbV2 line:446:Verify in tmpCofreAllFiles - {ex2.Message}", ex2);
                }
            }

            #endregion

            #region Salvar Xml na máquina

            nfe.ClientCnpj = clientCnpj;

            Exception ex = null;
            // Faz o upload do xml para o S3
            bool successS3Upload = AWSFactory.S3Files.UploadFileS3Task(pathFull, pathFull.Replace(basePath, "Cofre/").Replace(@"\", "/"), null, out ex, xml);

            bool successSalvarNaMaquina = false;
            
            // With the setting off and S3 failed, neither branch runs, so nothing is stored and
            // the method ends in the Error Upload branch, returning false.
            if (!successS3Upload && Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.XmlUpload.TryToSaveLocalIfS3Fails", true) == true)
            {
                // Four write attempts, as in the first method; the last exception is thrown to the
                // caller if all of them fail.
                int triesNumber = 0;
                Exception exUploadS3 = null;
                do
                {
                    triesNumber++;

                    try
                    {
                        if (!Directory.Exists(pathSaveFile))
                        {
                            Directory.CreateDirectory(pathSaveFile);
                        }

                        using (StreamWriter sw = new StreamWriter(pathFull))
                        {
                            sw.Write(xml);
                            sw.Close();
                            successSalvarNaMaquina = true;
                        }
                    }
                    catch (Exception exCatch)
                    {
                        if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.SaveCofreLog"))
                        {
                            LoggingService.InsertLog(LogTypeEnum.GeneralMeaning, string.Format("Url: {0} Catch SaveXmlToS3FolderAndMongoDbV2: !successS3Upload triesNumber: {1} " , HttpContext.Current?.Request.Url.AbsoluteUri, triesNumber ) + string.Format("type: {0} directory: {1} path: {2} - ", tipo, pathSaveFile, pathFull ) + string.Format("{0}", exCatch.Message), exCatch);
                        }
                        successSalvarNaMaquina = false;
                        exUploadS3 = exCatch;
                    }

                }
                while (successSalvarNaMaquina == false && triesNumber <= 3);

                if (successSalvarNaMaquina == false)
                {
                    throw exUploadS3;
                }
            }
            else if (successS3Upload && saveInSuccessPath)
            {
                // Runs only after S3 succeeded; this copy is what the DontSaveAgain check reads,
                // and write errors are rethrown after logging.
                try
                {
                    if (!Directory.Exists(pathCofreAllFilesToSuccess))
                    {
                        Directory.CreateDirectory(pathCofreAllFilesToSuccess);
                    }


                    using (StreamWriter sw = new StreamWriter(pathFullCofreSuccess))
                    {
                        sw.Write(xml);
                        sw.Close();
                    }

                }
                catch (Exception exCatch)
                {
                    if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.SaveCofreLog"))
                    {
                        LoggingService.InsertLog(LogTypeEnum.GeneralMeaning, string.Format("Url: {0} Catch SaveXmlToS3FolderAndMongoDbV2: saveInSuccessPath - {1}", HttpContext.Current?.Request.Url.AbsoluteUri, exCatch.Message), exCatch);
                    }
                    throw;
                }
            }

            #endregion

            // Se o upload do xml foi feito pelo menos em um lugar
            if (successSalvarNaMaquina || successS3Upload)
            {
                // Salvar no MongoDB a nova NFE
                bool upsertSuccess = this.MongoV2.UpsertXml(nfe, nfe.ClientCnpj, tipo);
                if (!upsertSuccess && string.IsNullOrEmpty(status))
                {
                    status = "Error Upload MongoDB"; // Se tinha ML ok, se status já estava com algum erro, continua com o erro original
                }

                // Deleting the success copy keeps a later call from being skipped as already
                // stored; the uploaded object or local file remains.
                if (!upsertSuccess)
                {
                    if (saveInSuccessPath && successS3Upload && File.Exists(pathFullCofreSuccess))
                    {
                        File.Delete(pathFullCofreSuccess);
                    }

                    return false;
                }

                // Apresentação no Bote Xmls
                if (upsertSuccess)
                {
                    #region Salvar no Bote Xmls

                    // Written only after a successful upsert, so its presence marks a fully stored
                    // XML for the earlier skip check; write errors are only logged.
                    try
                    {
                        if (!Directory.Exists(path2))
                        {
                            Directory.CreateDirectory(path2);
                        }

                        using (StreamWriter sw = new StreamWriter(pathFull2))
                        {
                            sw.Write(xml);
                            sw.Close();
                        }
                    }
                    catch (Exception exCatch)
                    {
                        if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.SaveCofreLog"))
                        {
                            LoggingService.InsertLog(LogTypeEnum.GeneralMeaning, string.Format("Url: {0} Catch SaveXmlToS3FolderAndMongoDbV2 line:536: Save in tmpCofreAllFiles - {1}", HttpContext.Current?.Request.Url.AbsoluteUri, exCatch.Message), exCatch);
                        }
                    }

                    #endregion
                }
            }
            else
            {
                // Reached when S3 failed and no local copy was written; an earlier status is kept,
                // otherwise a generic one is set.
                if (string.IsNullOrEmpty(status))
                {
                    status = "Error Upload";
                }

                if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.SaveCofreLog"))
                {
                    LoggingService.InsertLog(LogTypeEnum.GeneralMeaning, string.Format("Url: {0} SaveXmlToS3FolderAndMongoDbV2: Error Upload", HttpContext.Current?.Request.Url.AbsoluteUri));
                }

                return false;
            }

            #region Registrar no Log
            // Swallowed so a failure while logging, including a null CustomerToPass, cannot change
            // the result.
            try
            {
                if (Infrastructure.IoC.Resolve<ISettingService>().GetSettingValueBoolean("Cofre.SaveCofreLog"))
                {
                    LoggingService.InsertLog(LogTypeEnum.GeneralMeaning, $"Url: {HttpContext.Current?.Request.Url.AbsoluteUri} CustomerID: {CustomerToPass.CustomerID}, SessionGuid: {SessionGuid}, Xml key: {nfe.XmlKey}, Event: {nfe.InfEventID}, of ClientCNPJ: {CNPJorCPF}, Directly to S3: {successS3Upload}, Message Error S3: {ex?.Message}", ex);
                }
            }
            catch (Exception ex2)
            {

            }
            #endregion

            return true;
        }

        /// <summary>
        /// Faz o upload de um array de xmls no formato papel, usado para enviar xmls ao cofre após download dos xmls da receita, por exemplo com NF Saídas, Chave varchar 44
        /// </summary>
        /// <param name="xmlsDic">Dic que contém os xmls, onde key = xmKey </param>
        /// <param name="status">Status de saída</param>
        /// <param name="xmlBase64">Se os xmls estão no formato 64bits</param>
        /// <returns>Se executou via</returns>
        public bool UploadXmls(string[] xmlsDic, out string status, bool xmlBase64, DateTime? onlyUploadXmlsThatDateIsMoreThan, string clientCnpj)
        {
            // status is reset before each attempt, so after the loop it holds only what the last
            // call produced.
            status = string.Empty;
            bool success = false;

            // The array is copied to a list and walked by index; an empty array skips the loop and
            // returns false.
            var List = xmlsDic.ToList();
            int totalXmls = List.Count();

            string pathSaveFile = string.Empty;
            string fileName = string.Empty;

            // Each XML gets up to three calls: a non-empty status or a false result increments
            // tries, and continue jumps to the loop condition, so after the third failing call the
            // loop moves on to the next XML with that failure left in status.
            for (int i = 0; i < totalXmls; i++)
            {
                int tries = 0;
                bool trySucceeded = false;
                do
                {
                    try
                    {
                        status = string.Empty;

                        string value = string.Empty;
                        // Base64 input is decoded as UTF-8 text; an invalid string throws
                        // FormatException, which the general catch turns into an immediate false.
                        if (xmlBase64)
                        {
                            // Converter o Base64 para o Xml em texto
                            var byteArray = Convert.FromBase64String(List[i]);
                            value = System.Text.Encoding.UTF8.GetString(byteArray);
                        }
                        else
                        {
                            value = List[i];
                        }

                        pathSaveFile = string.Empty;
                        fileName = string.Empty;
                        // Called with saveInSuccessPath and forceSave off, so only the
                        // tmpCofreAllFiles copy can make a call skip as already stored; an XML
                        // that validation rejects returns true but may still carry a status, which
                        // counts as a failure here.
                        success = SaveXmlToS3FolderAndMongoDb(value, out status, out pathSaveFile, out fileName, clientCnpj, onlyUploadXmlsThatDateIsMoreThan, false, false);

                        // Caso ocorra algum erro, dar uma segunda chance para ele.
                        if (!string.IsNullOrEmpty(status) || !success)
                        {
                            tries++;
                            continue;
                        }

                        trySucceeded = true;
                    }
                    catch (System.IO.IOException exIO)
                    {
                        // Algum erro de nome de diretório no windows só
                        Infrastructure.IoC.Resolve<ILogService>().InsertLog(Logging.LogTypeEnum.ErrorInUpload, "IO Error: " + exIO.Message, exIO);
                        // An IO error is logged and ends the whole batch with false and its
                        // message in status; XMLs after this one are not processed.
                        status = exIO.Message;
                        tries++;
                        return false;
                    }
                    catch (Exception ex2)
                    {
                        Infrastructure.IoC.Resolve<ILogService>().InsertLog(Logging.LogTypeEnum.ErrorInUpload, $"FullPath: '{pathSaveFile}{fileName}', Error WriteFile: {ex2.Message}", ex2);
                        // As in the IO case, the whole batch stops here, returning false with the
                        // message in status.
                        status = ex2.Message;
                        tries++;
                        return false;
                    }
                }
                while (tries < 3 && trySucceeded == false);
            }
            // Returns the result of the last save call, so it can be true even when earlier XMLs
            // ended with a failure in status.
            return success;
        }
    }
}
