/*
 * Builds the URLs, file names and S3 storage paths used to send payroll spreadsheets to an
 * external service, picked per EnumTypeSystem. A chain of static fields is created lazily: reading
 * S3Files builds Credential, which builds the AmazonContext, and each object is then reused. Host
 * is read from ISettingService on every access, so the URL properties and SelectUrlFolha follow
 * the current setting. FileName stamps each upload with the system name and the current minute,
 * and MountPathSaveFolha nests that name under a folder. FileNameAllVersion instead derives the
 * name each target system expects from a FolhaObject.
 */
using System;
using System.Linq;
using AWSHelper;
using AWSHelper.S3;
using Logic.Amazon;
using Logic.EldeRen.Data;
using Logic.EldeRen.Enum;
using Logic.Infrastructure;
using Logic.Setting;

namespace Logic.EldeRen
{
    public static class FolhaRequestUtil
    {
        #region Credenciais AWS

        /// <summary>
        /// Backing field for AmazonCont; it stays null until the getter first runs and then holds
        /// one shared instance.
        /// </summary>
        private static AmazonContext _amazonContext;
        private static AmazonContext AmazonCont
        {
            get { return _amazonContext ?? (_amazonContext = new AmazonContext()); }
        }

        private static AWSCredentials credential;
        /// <summary>
        /// Built once and cached, with ICredentialsType pointing at the shared AmazonContext, so
        /// the first read of Credential also creates that context.
        /// </summary>
        public static AWSCredentials Credential
        {
            get
            {
                return credential ?? (credential = new AWSCredentials()
                {
                    application = "CofreTask",
                    cnpj = "99999999999999",
                    email = "nobody@mail.example",
                    ICredentialsType = AmazonCont
                });
            }
        }

        private static S3Files s3Files;
        public static S3Files S3Files
        {
            // First access triggers the whole lazy chain, because S3Files is built from Credential
            // and Credential from AmazonCont.
            get { return s3Files ?? (s3Files = new S3Files(Credential)); }
        }

        #endregion
        public static string Host
        {
            // Not cached: the setting is resolved through IoC on every read. The second argument
            // is the same literal host that SelectUrlFolhaOfDefaultHost writes into its URLs, so
            // the Replace in SelectUrlFolha only has an effect when a different host is
            // configured.
            get { return IoC.Resolve<ISettingService>().GetSettingValue("EldeRen.PayrollService.Host", "app.payroll-service.example"); }
        }


        public static string UrlLoginFolha
        {
            get { return "http://" + Host + "/ui/autenticacao.aspx"; }
        }
        /// <summary>
        /// The services URL and the referer URL below build the same address; both use plain http
        /// on the configured host.
        /// </summary>
        public static string UrlServicosFolha
        {
            get { return "http://" + Host + "/ui/servicos.aspx"; }
        }
        public static string UrlRefererFolha
        {
            get { return "http://" + Host + "/ui/servicos.aspx"; }
        }

        public static string SelectUrlFolha(EnumTypeSystem system)
        {
            return SelectUrlFolhaOfDefaultHost(system).Replace("app.payroll-service.example", Host);
        }

        private static string SelectUrlFolhaOfDefaultHost(EnumTypeSystem system)
        {
            // Each case returns a fixed per-system path under /ui/. Tron_Referência and Tron_Valor
            // share the tron path, and QuestorLayout_01 and QuestorLayout_02 map to questor1 and
            // questor2.
            switch (system)
            {
                case EnumTypeSystem.Advanced:
                    return "http://app.payroll-service.example/ui/advanced/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.AlterData:
                    return "http://app.payroll-service.example/ui/alterdata/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Asplan:
                    return "http://app.payroll-service.example/ui/asplan/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Athenas:
                    return "http://app.payroll-service.example/ui/athenas/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Consisanet_Movimentação:
                    return "http://app.payroll-service.example/ui/consisanet/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Contmatic:
                    return "http://app.payroll-service.example/ui/contmatic/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Contmatic_Rateio:
                    return "http://app.payroll-service.example/ui/contmatic_rateio/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Copan:
                    return "http://app.payroll-service.example/ui/copan/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Cordilheira:
                    return "http://app.payroll-service.example/ui/cordilheira/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Cpfolha:
                    return "http://app.payroll-service.example/ui/cpfolha/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.DataCempro:
                    return "http://app.payroll-service.example/ui/datacempro/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.DataMace:
                    return "http://app.payroll-service.example/ui/datamace/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Delta:
                    return "http://app.payroll-service.example/ui/delta/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Dexion:
                    return "http://app.payroll-service.example/ui/dexion/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Dominio:
                    return "http://app.payroll-service.example/ui/dominio/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.DpComp:
                    return "http://app.payroll-service.example/ui/dpcomp/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Econtab:
                    return "http://app.payroll-service.example/ui/econtab/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Exactus:
                    return "http://app.payroll-service.example/ui/exactus/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.FolhaMatic:
                    return "http://app.payroll-service.example/ui/folhamatic/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Fortes:
                    return "http://app.payroll-service.example/ui/fortes/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.GlanData:
                    return "http://app.payroll-service.example/ui/glandata/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Ipiranga:
                    return "http://app.payroll-service.example/ui/ipiranga/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.MasterMaq:
                    return "http://app.payroll-service.example/ui/mastermaq/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Modulos:
                    return "http://app.payroll-service.example/ui/modulos/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.NasaJon:
                    return "http://app.payroll-service.example/ui/nasajon/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Prosoft:
                    return "http://app.payroll-service.example/ui/prosoft/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Protheus:
                    return "http://app.payroll-service.example/ui/protheus/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Protheus_Rateio:
                    return "http://app.payroll-service.example/ui/protheus_rateio/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Quarta:
                    return "http://app.payroll-service.example/ui/quarta/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.QuestorLayout_01:
                    return "http://app.payroll-service.example/ui/questor1/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.QuestorLayout_02:
                    return "http://app.payroll-service.example/ui/questor2/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.QuestorRateio:
                    return "http://app.payroll-service.example/ui/questor_rateio/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Radar:
                    return "http://app.payroll-service.example/ui/radar/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Rubi:
                    return "http://app.payroll-service.example/ui/rubi/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.SCI:
                    return "http://app.payroll-service.example/ui/sci/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.SuperSoft:
                    return "http://app.payroll-service.example/ui/supersoft/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Tron_Referência:
                    return "http://app.payroll-service.example/ui/tron/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.Tron_Valor:
                    return "http://app.payroll-service.example/ui/tron/servico-planilha-apontamento.aspx";

                case EnumTypeSystem.WGEP:
                    return "http://app.payroll-service.example/ui/wgep/servico-planilha-apontamento.aspx";
            }
            // Reached by any enum value without a case, for example DpCuca, so callers get an
            // empty URL rather than an exception.
            return string.Empty;
        }

        /// <summary>
        /// The name is the enum member's name followed by day, month, two-digit year, hour and
        /// minute with no separators, taken from local time. Because it has minute precision, two
        /// calls in the same minute for the same system give the same name.
        /// </summary>
        public static string FileName(EnumTypeSystem system)
        {
            // Advanced gets no extension, Fortes gets .PS, and every other system falls through to
            // .txt.
            if (system == EnumTypeSystem.Advanced)
                return string.Format("{0}{1:ddMMyyHHmm}", system, DateTime.Now);
            else if (system == EnumTypeSystem.Fortes)
                return string.Format("{0}{1:ddMMyyHHmm}", system, DateTime.Now) + ".PS";
            return string.Format("{0}{1:ddMMyyHHmm}", system, DateTime.Now) + ".txt";
        }

        /// <summary>
        /// Requests go under "EldeRen" and everything else under "EldeRenActive", laid out as
        /// system/cnpj/file. The cnpj is inserted as given, so a null or empty value leaves an
        /// empty folder segment.
        /// </summary>
        public static string MountPathSaveFolha(string cnpj, EnumTypeSystem typeSystem, bool isRequest)
        {
            // FileName is called here, so each call stamps the current minute into the final path
            // segment.
            if (isRequest)
                return string.Format("EldeRen/{0}/{1}/{2}", typeSystem, cnpj, FileName(typeSystem));
            return string.Format("EldeRenActive/{0}/{1}/{2}", typeSystem, cnpj, FileName(typeSystem));
        }



        /// <summary>
        /// The branches are tested in order and the first match wins. Cordilheira,
        /// Dexion/MasterMaq/Ipiranga, Fortes and QuestorLayout_01 get fixed names. GlanData uses
        /// the competence date as month plus four-digit year. Contmatic joins the first company
        /// code, .ORIGEM_1., the competence as year then month, and .txt. Any other system takes
        /// the FolhaObject's FileName with .xlsx removed plus .txt.
        /// </summary>
        public static string FileNameAllVersion(FolhaObject folhaObject, EnumTypeSystem system)
        {
            // Only the first company in ListCompany is used. PadLeft adds zeros but never cuts, so
            // code 7 gives Infor.007 while 1234 stays Infor.1234. If the list is empty, the
            // null-conditional yields null and the result is just "Infor.".
            if (system == EnumTypeSystem.Advanced)
                return string.Format("Infor.{0}", folhaObject.ListCompany.FirstOrDefault()?.CompanyCode.PadLeft(3, '0'));
            else if (system == EnumTypeSystem.DpCuca)
            {
                // The code is padded to at least four characters and then cut to its last four, so
                // 7 becomes 0007 and 12345 becomes 2345. If ListCompany is empty, value is an
                // empty string, and the Substring call below with a start of -4 throws
                // ArgumentOutOfRangeException.
                var value = string.Format("{0}", folhaObject.ListCompany.FirstOrDefault()?.CompanyCode.PadLeft(4, '0'));
                // The name is the four-character code, the competence date as two-digit month and
                // two-digit year, then .pnt.
                return string.Format("{0}{1:MMyy}.pnt", value.Substring(value.Length - 4, 4), folhaObject.DateCompet);
            }
            else if (system == EnumTypeSystem.AlterData)
                return string.Format("WDP.{0}", folhaObject.ListCompany.FirstOrDefault()?.CompanyCode.PadLeft(5, '0'));
            else if (system == EnumTypeSystem.Consisanet_Movimentação)
                return string.Format("{0}.txt", folhaObject.ListCompany.FirstOrDefault()?.CompanyCode);
            else if (system == EnumTypeSystem.Cordilheira)
                return "FOLHA.txt";
            else if (system == EnumTypeSystem.Dexion || system == EnumTypeSystem.MasterMaq || system == EnumTypeSystem.Ipiranga)
                return "PONTO.txt";
            else if (system == EnumTypeSystem.DpComp)
            {
                // Replace removes every occurrence of .xlsx, not only a trailing one. For example,
                // folha.xlsx becomes folha, and the name returned is folha.txt.
                if (folhaObject.FileName.Replace(".xlsx", "").Length > 8)
                    return string.Format("{0}", folhaObject.FileName.Replace(".xlsx", "")) + ".txt";
                else return string.Format("{0}", folhaObject.FileName.Replace(".xlsx", "")) + ".txt";
            }
            else if (system == EnumTypeSystem.Fortes)
                return "FORTES.PS";
            else if (system == EnumTypeSystem.GlanData)
                return string.Format("ApontamentosFolha_{0:MMyyyy}.txt", folhaObject.DateCompet);
            else if (system == EnumTypeSystem.QuestorLayout_01)
                return "Eventos.txt";
            else if (system == EnumTypeSystem.Contmatic)
                return string.Format("{0}.ORIGEM_1.{1:yyyyMM}.txt", folhaObject.ListCompany.FirstOrDefault()?.CompanyCode, folhaObject.DateCompet);
            else
                return string.Format("{0}.txt", folhaObject.FileName.Replace(".xlsx", ""));

        }
    }
}
