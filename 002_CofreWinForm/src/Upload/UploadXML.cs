/*
 * Runs a background loop that, every 20 seconds while session information is present, takes
 * pending XML documents from the SQLite helper and posts them as Base64-encoded UTF-8 to one of
 * three configured sendXml endpoints picked at random. Several documents go through the array call
 * and a single one through the one-item call, and each document that gets an empty reply has its
 * key passed to UpdateXml. ProcessIcon.Changing gets true on failures and LoginError replies and
 * false after a pass completes. A separate entry point sends one caller-supplied XML with up to
 * three attempts.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using CofreWinForm.Data;
using CofreWinForm.DownloadCenter;
using CofreWinForm.SendingXmls;

namespace CofreWinForm.Upload
{
    internal static class UploadXML
    {
        private static Random _random;

        /// <summary>
        /// Pause between loop passes, in milliseconds (20 seconds).
        /// </summary>
        private static int milisecondsOfSendSpace = 20000;

        /// <summary>
        /// Upper limit passed to the helper when fetching pending documents for one pass.
        /// </summary>
        private static int maxXmlToSendAtSameTime = 50;

        private static Thread uploadThred = null;

        private static bool keepRunning = true;
        private static SqLiteHelper _sqLiteHelper;
        private static Random Random
        {
            get
            {
                return _random ?? (_random = new Random());
            }
        }

        public static string UrlUpload()
        {
            // Next(1, 4) excludes 4, so the key is UrlUpload1, UrlUpload2 or UrlUpload3; for
            // example 2 yields the UrlUpload2 setting followed by /AWS/sendXml.asmx.
            var num = Random.Next(1, 4);
            return ConfigurationManager.AppSettings[string.Format("UrlUpload{0}", num)] + "/AWS/sendXml.asmx";
        }

        internal static void UploadXmls()
        {
            uploadThred = new Thread(Upload);
            uploadThred.Name = "CofreUpFiles";
            // Background thread, so it does not keep the process alive when the application exits.
            uploadThred.IsBackground = true;
            uploadThred.Start();
        }

        private static void Upload()
        {
            while (keepRunning)
            {
                if (info.MyInformation != null)
                {
                    try
                    {
                        if (_sqLiteHelper == null)
                        {
                            _sqLiteHelper = new SqLiteHelper();
                        }
                        var theKeyInDataDic = _sqLiteHelper.GetTheKeyInDataDic(maxXmlToSendAtSameTime);
                        // Two or more documents take the batch path, exactly one uses the
                        // single-item call, and zero sends nothing.
                        if (theKeyInDataDic.Count > 1)
                        {
                            UploadXmls(theKeyInDataDic);
                        }
                        else if (theKeyInDataDic.Count == 1)
                        {
                            var xml = theKeyInDataDic.First();
                            UploadOnlyOneFile(xml);
                        }

                        ProcessIcon.Changing(false);
                    }
                    catch (WebException ex)
                    {
                        ProcessIcon.Changing(true);
                        LogHelper.InsertExpectionLog("WebException error", ex, LogEnumType.ErrorInUpload);
                    }
                    catch (Exception ex2)
                    {
                        ProcessIcon.Changing(true);
                        if (_sqLiteHelper == null)
                        {
                            _sqLiteHelper = new SqLiteHelper();
                        }
                        LogHelper.InsertExpectionLog("File: UploadXML - Method:Upload:: " + ex2.Message, ex2, LogEnumType.ErrorInUpload);
                        // Other failures wait 600000 ms (10 minutes) on top of the normal pause,
                        // while a WebException only waits the normal 20 seconds.
                        Thread.Sleep(600000);
                    }
                }
                Thread.Sleep(milisecondsOfSendSpace);
            }
        }

        private static void UploadXmls(Dictionary<string, string> xmls)
        {
            var list = new List<string>();
            foreach (var keyValuePair in xmls)
            {
                var text = Convert.ToBase64String(Encoding.UTF8.GetBytes(keyValuePair.Value));
                list.Add(text);
            }
            var webProxy = new ProxyConfiguration().CofreWebProxy;
            var sendXml = new sendXml
            {
                Url = UrlUpload(),
                Timeout = 600000,
                Proxy = webProxy,
                UseDefaultCredentials = ProxyConfiguration.UseDefaultCredentials
            };
            // Results are read by position: result i belongs to the i-th dictionary entry in
            // enumeration order, the same order used to build the Base64 list.
            var array = sendXml.SaveXMLNfeBase64Array(info.MyInformation.sessionGuid, list.ToArray());
            for (var i = 0; i < array.Count<string>(); i++)
            {
                var result = array[i];
                var keyValuePair2 = xmls.ElementAt(i);
                // A null or empty result counts as success, and that entry's key is passed to
                // UpdateXml.
                if (string.IsNullOrEmpty(result))
                {
                    if (_sqLiteHelper == null)
                    {
                        _sqLiteHelper = new SqLiteHelper();
                    }
                    _sqLiteHelper.UpdateXml(keyValuePair2.Key);
                }
            }
            // Any LoginError result blocks this thread for two hours once, after all results are handled.
            CheckReturn(array.FirstOrDefault(r => r != null && r.Contains("LoginError")));
            // When the result count differs from the number of documents sent, an element equal to
            // LoginError only sets the icon; otherwise the mismatch is logged.
            if (list.Count != array.Count<string>())
            {

                if (array.Contains("LoginError"))
                {
                    ProcessIcon.Changing(true);
                    return;
                }
                var messageUploadError = MessageCenter.MessageUploadError;
                var array2 = array;
                LogHelper.InsertLog(messageUploadError + ((array2 != null) ? array2.ToString() : null), LogEnumType.ErrorInLoging);
            }
        }

        private static void UploadOnlyOneFile(KeyValuePair<string, string> xml)
        {
            // No Timeout is set here, unlike the batch call's 10 minutes, so the proxy class
            // default applies.
            var sendXml = new sendXml
            {
                Url = UrlUpload()
            };
            var text = Convert.ToBase64String(Encoding.UTF8.GetBytes(xml.Value));
            var webProxy = new ProxyConfiguration().CofreWebProxy;
            sendXml.Proxy = webProxy;
            sendXml.UseDefaultCredentials = ProxyConfiguration.UseDefaultCredentials;
            var text2 = sendXml.SaveXMLNfeBase64(info.MyInformation.sessionGuid, text);
            // A LoginError reply sleeps two hours inside CheckReturn before the icon is set below.
            CheckReturn(text2);
            if (!string.IsNullOrEmpty(text2))
            {
                if (text2.Contains("LoginError"))
                {
                    ProcessIcon.Changing(true);
                    return;
                }
                LogHelper.InsertLog(MessageCenter.MessageUploadError2 + text2, LogEnumType.ErrorInLoging);
                return;
            }
            else
            {
                if (_sqLiteHelper == null)
                {
                    _sqLiteHelper = new SqLiteHelper();
                }
                _sqLiteHelper.UpdateXml(xml.Key);
                return;
            }
            
        }

        /// <summary>
        /// Sends one caller-supplied XML without touching the local store, for up to three
        /// attempts: returns false at once if session information is missing, sleeps 60 seconds
        /// after an exception and retries straight away after a non-empty reply. Example: attempt 1
        /// throws, 60 s pause, attempt 2 gets an empty reply, so the result is true.
        /// </summary>
        internal static bool UploadOnlyOneFile(string xml)
        {
            var flag = false;
            var num = 0;
            do
            {
                num++;
                if (info.MyInformation == null)
                {
                    return false;
                }
                try
                {
                    var text = Convert.ToBase64String(Encoding.UTF8.GetBytes(xml));
                    var sendXml = new sendXml
                    {
                        Url = UrlUpload()
                    };
                    sendXml.Proxy = new ProxyConfiguration().CofreWebProxy;
                    sendXml.UseDefaultCredentials = ProxyConfiguration.UseDefaultCredentials;

                    var text2 = sendXml.SaveXMLNfeBase64(info.MyInformation.sessionGuid, text);
                    CheckReturn(text2);
                    if (string.IsNullOrEmpty(text2))
                    {
                        flag = true;
                    }
                }
                catch (Exception)
                {
                    Thread.Sleep(60000);
                }
            }
            while (!flag && num < 3);
            return flag;
        }

        private static void CheckReturn(string retWebService)
        {
            if (retWebService != null && retWebService.Contains("LoginError"))
            {
                // 7200000 ms is two hours; the sleep blocks whichever thread made the web call,
                // including the background upload loop.
                Thread.Sleep(7200000);
            }
        }
    }
}
