/*
 * Holds the customer list loaded from HubApi and a timer that schedules their downloads. Every two
 * seconds the timer starts the first queued customer, provided fewer than ten are in progress. It
 * starts at most one customer per tick. The search methods filter the same lazily loaded list by
 * name and CNPJ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using CofreWinForm.Hub.Forms;
using CofreWinForm.Hub.Helper;
using Utility = UtilityHM.Utility;

namespace CofreWinForm.Hub.Data
{
    public class HubDownloadObj
    {
        /// <summary>
        /// Counts customers in progress, separately from the five concurrent file downloads each
        /// customer runs.
        /// </summary>
        public const int MaxDownloadSimultaneous = 10;

        #region Controles de Data

        public DateTime? DtEmissionFrom { get; set; }
        public DateTime? DtEmissionTo { get; set; }

        /// <summary>
        /// True only when both dates are set; the key query throws if either is missing.
        /// </summary>
        public bool EmissionDtsDefined
        {
            get
            {
                if (DtEmissionFrom == null) { return false; }
                return DtEmissionTo != null;
            }
        }

        #endregion

        private List<HubDownloadCustomer> listHubDownloadCustomer;
        private readonly object listHubDownloadCustomerLock = new object();

        /// <summary>
        /// The first read calls the API under the lock, and later reads return the same list. An
        /// empty result is cached too, so the API is not called again.
        /// </summary>
        public List<HubDownloadCustomer> ListHubDownloadCustomer
        {
            get
            {
                lock (listHubDownloadCustomerLock)
                {
                    return listHubDownloadCustomer ?? (listHubDownloadCustomer = GetHubCustomerApi());
                }
            }
        }

        internal static Timer timerHubDownloadQueueManager;
        public HubDownloadObj()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the queue manager
            // runs off the UI thread.
            timerHubDownloadQueueManager = new Timer
            {
                Interval = 2000,
            };
            timerHubDownloadQueueManager.Elapsed += HubDownloadQueueManager;
            timerHubDownloadQueueManager.Start();
        }

        private List<HubDownloadCustomer> GetHubCustomerApi()
        {
            var listClient = new List<HubDownloadCustomer>();

            var companyDataList = HubApi.GetListCompanyControle();
            if (companyDataList == null || companyDataList.Count == 0)
            {
                return listClient;
            }

            // Element 0 of each entry becomes the name and element 1 the CNPJ.
            listClient.AddRange(companyDataList.Select(c => new HubDownloadCustomer(c[0], c[1])));

            return listClient;
        }

        public HubDownloadCustomer FindHubDownloadCustomerByCnpj(string cnpj)
        {
            // The input is trimmed and passed through EnsureNumericOnly before the exact
            // comparison with the stored Cnpj.
            cnpj = Utility.EnsureNumericOnly(cnpj.Trim());
            return ListHubDownloadCustomer
                .FirstOrDefault(i => i.Cnpj == cnpj);
        }

        public IEnumerable<HubDownloadCustomer> FindHubDownloadCustomer(string name, string cnpj)
        {
            // The name is lowercased on both sides for a case-insensitive substring match, and a
            // partial CNPJ also matches. The Where results are evaluated only when enumerated.
            name = name.Trim().ToLowerInvariant();
            cnpj = Utility.EnsureNumericOnly(cnpj.Trim());

            if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(cnpj))
            {
                return ListHubDownloadCustomer
                    .Where(i => i.Name.ToLowerInvariant().Contains(name) && i.Cnpj.Contains(cnpj));
            }
            else if (!string.IsNullOrEmpty(name))
            {
                return ListHubDownloadCustomer
                    .Where(i => i.Name.ToLowerInvariant().Contains(name));
            }
            else if (!string.IsNullOrEmpty(cnpj))
            {
                return ListHubDownloadCustomer
                    .Where(i => i.Cnpj.Contains(cnpj));
            }

            // Sem Pesquisa - Retorna Tudo
            return ListHubDownloadCustomer;
        }

        /// <summary>
        /// StartDownload clears DownloadQueue, so the next tick moves on to the next queued
        /// customer.
        /// </summary>
        private void HubDownloadQueueManager(object sender, ElapsedEventArgs e)
        {
            // Checar Se Precisa Fazer Alguma Coisa
            if (!ListHubDownloadCustomer.Any(i => i.DownloadQueue))
            {
                return;
            }

            if (ListHubDownloadCustomer.Count(i => i.DownloadProgress) >= MaxDownloadSimultaneous)
            {
                return;
            }

            // Pega Proximo Item na Fila e inicia download
            ListHubDownloadCustomer.FirstOrDefault(i => i.DownloadQueue)?
                .StartDownload();
        }
    }
}
