using System.Xml;
using Logic.Data;
using Logic.Users;
using Logic.NfseRecife;
using Logic.Infrastructure;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Serialization;

namespace Logic.Payment.NFSe
{
    public class NFSeService : INFSeService
    {
        private readonly CofreEntities context;

        private static ICompanyService compService;
        public static ICompanyService CompanyService
        {
            get
            {
                if (compService == null)
                {
                    compService = IoC.Resolve<ICompanyService>();
                }
                return compService;
            }
        }
        
        private static Setting.ISettingService settingService;
        public static Setting.ISettingService SettingService
        {
            get
            {
                if (settingService == null)
                {
                    settingService = IoC.Resolve<Setting.ISettingService>();
                }
                return settingService;
            }
        }

        public NFSeService(CofreEntities Context)
        {
            this.context = Context;
        }

        /// <summary>
        /// Returns true only when an invoice was issued and stored. On false, status is null when
        /// the bill is null or has no address, and holds the service messages, joined with &lt;br
        /// /&gt;, when the reply was an error.
        /// </summary>
        public bool CreateNFSe(Billing bill, out string status, out Data.NFSe nfse)
        {
            nfse = null;
            status = null;
            var valReturn = false;

            if (bill == null)
            {
                return valReturn;
            }
            var company = IoC.Resolve<ICompanyService>().GetCompanyByID(bill.CompanyID);

            // The RPS number is the company id and billing id joined as text with no separator, so
            // company 1 with bill 23 and company 12 with bill 3 both give "123".
            string IdRps = company.CompanyID.ToString() + bill.BillingID.ToString();
            tcIdentificacaoRps rps = new tcIdentificacaoRps();
            rps.Numero = IdRps;
            rps.Serie = "COF";
            rps.Tipo = 1; //1 - RPS | 2 - Nota Fiscal Conjugada (Mista)
            
            tcDadosServico dadosServico = new tcDadosServico();
            tcValores valores = new tcValores();
            //Caso seja apenas prestada a uma unica empresa, e possivel subtrair o IR, inss, pc, etc. , porem se for emitida para pessoa física ou diversas empresas no caso do estado de SP (Municipio de Mogi das cruzes) tem que ser zerados.
            valores.ValorServicos = bill.BillingTotal;// valor a ser pago pelo cliente
            valores.ValorLiquidoNfse = bill.BillingTotal; //Valor recebido pelo Prestador, apos a retenção dos impostos.
            valores.ValorDeducoes = 0; //evitar
            valores.ValorPis = 0; //deduzir Imposto
            valores.ValorCofins = 0; //deduzir Imposto
            valores.ValorInss = 0; //deduzir Imposto
            valores.ValorIr = 0; //deduzir Imposto
            valores.ValorCsll = 0; //deduzir Imposto
            valores.IssRetido = 2; //não retido na fonte
            valores.ValorIss = 2; // caso nao retido na fonte tem que estar zerado o campo ValorIssRetido
            valores.Aliquota = 0.02m; //ISS será eliminado da tributação no futuro verificando o CNAE (predominante na PF)
            dadosServico.Valores = valores;
            dadosServico.CodigoCnae = 7319003; //Criaçao de Estandes de Vendas e Stands
            dadosServico.CodigoCnaeSpecified = true;
            dadosServico.ItemListaServico = NFSeSettings.ProductServiceCode; //Item da Lista de Serviço (Se possuir mais de um item devem ser separados pelo caracter - ponto e virgula (;) ) – Campo Item da Lista de Serviço p/ NFSe
            dadosServico.CodigoTributacaoMunicipio = NFSeSettings.CityTributationCode; //Verificar com o contador quando ele passar o serviço o codigo de tributacao.
            dadosServico.Discriminacao = NFSeSettings.NFSeDescription; //Texto Livre
            dadosServico.CodigoMunicipio = NFSeSettings.CityCode; //verificar com o contador Código do Município de Prestação do Serviço: Padrão IBGE - Campo Código Cidade Prestador da NFS-e !( cod_cidade )
            //Cidade do PRESTADOR do Cofre tem que ser igual ao codigo da cidade da empresa que esta emitindo

            tcIdentificacaoPrestador prestador = new tcIdentificacaoPrestador();
            prestador.Cnpj = NFSeSettings.CNPJEmit;
            prestador.InscricaoMunicipal = NFSeSettings.InscriptionOfCompanyInNFSe;

            tcDadosTomador tomador = new tcDadosTomador();
            tomador.RazaoSocial = company.SocialName;
            tcIdentificacaoTomador ident = new tcIdentificacaoTomador();
            tcCpfCnpj CpfCnpj = new tcCpfCnpj();
            CpfCnpj.Item = company.CNPJorCPF; //obrigatório o preenchimento da Inscrição Municipal do Tomador caso o mesmo seja do Município.
            //PF Pessoa Física / PJ Pessoa Jurídica
            if (company.CNPJorCPF.Length == 11)
            {
                CpfCnpj.ItemElementName = ItemChoiceType.Cpf;
            }
            else
            {
                CpfCnpj.ItemElementName = ItemChoiceType.Cnpj;
            }
            ident.CpfCnpj = CpfCnpj;

            // Only the first address is used; a company with no address returns false with status
            // still null, after the company lookup.
            var address = company.Addresses.FirstOrDefault();
            if (address == null)
            {
                return valReturn;
            }
            tcEndereco end = new tcEndereco();
            end.Endereco = address.Street1;
            if (!string.IsNullOrEmpty(address.Street2))
            {
                end.Complemento = address.Street2;
            }
            end.Uf = address.State;
            // ZipCode must be digits only; a dash or other text makes Convert.ToInt32 throw, and
            // that is not caught here.
            end.Cep = Convert.ToInt32(address.ZipCode);
            end.Bairro = address.Neighborhood;
            end.Numero = address.Number;
            //pegar o código cidade pelo IBGE
            end.CodigoMunicipio = CompanyService.CompanyMunicipioCode(address.City, address.State);
            end.CodigoMunicipioSpecified = true;

            tomador.IdentificacaoTomador = ident;
            tomador.Endereco = end;

            tcInfRps infRps = new tcInfRps();
            infRps.DataEmissao = DateTime.Now;
            infRps.OptanteSimplesNacional = 1; //1- Sim 2 - Não
            infRps.IncentivadorCultural = 2; // 1 - sim 2 - nao
            infRps.Status = 1; //normal 2 - RPS Substituído ( > NFSE Cancelada ) 3 - substituída
            infRps.IdentificacaoRps = rps;
            infRps.Prestador = prestador;
            infRps.Tomador = tomador;
            infRps.Servico = dadosServico;
            infRps.Id = "Rps_1"; //tem que ser Id como está
            infRps.NaturezaOperacao = 1; // Tributação no município
            GerarNfseEnvio Rps = new GerarNfseEnvio();

            tcRps rpsInf = new tcRps();
            rpsInf.InfRps = infRps;
            Rps.Rps = rpsInf;

            //Chamada do Método de Geração
            Nfse_v01 ctrlNfse = new Nfse_v01();
            // The request is sent with this client certificate; loading it throws if the file
            // cannot be read.
            ctrlNfse.ClientCertificates.Add(GetIXVETECCertificate());

            //Serialização da classe, onde é gerado o xml a ser enviado para validação e geração.

            XmlSerializer ser = new XmlSerializer(typeof(GerarNfseEnvio));
            //Não retirar os objetos e voltar uma para uma melhor leitura ou eliminar as variáveis

            var obj = Rps;
            StringWriter stringWriter = new StringWriter();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = System.Text.Encoding.UTF8;
            XmlWriter xmlWriter = XmlWriter.Create(stringWriter, settings);
            ser.Serialize(xmlWriter, obj);
            string XMLString = stringWriter.ToString();

            // The serializer adds the xsd and xsi namespace declarations on the root; they are
            // stripped from the request text before it is sent.
            XMLString = XMLString.Replace(" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"", string.Empty);
            XMLString = XMLString.Replace(" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", string.Empty);
            // StringWriter is UTF-16, so the declaration says utf-16 even with the UTF-8 setting;
            // it is rewritten here to read UTF-8.
            XMLString = XMLString.Replace("utf-16", "UTF-8");

            //Chamada do Método para Gerar a nota
            string xmlRetorno = string.Empty;
            xmlRetorno = ctrlNfse.GerarNfse(XMLString);

            // Processo e Deserializa o XML retornado
            StringReader stringReader = new StringReader(xmlRetorno);
            XmlSerializer serialize = new XmlSerializer(typeof(GerarNfseResposta));
            // Deserialization happens outside the try, so an unreadable reply throws to the caller
            // instead of filling status.
            GerarNfseResposta rpsRetorno = (GerarNfseResposta)serialize.Deserialize(stringReader);

            try
            {
                // A successful reply carries a tcCompNfse first. Any other first item makes the
                // cast fail, and the catch then reads the reply as a message list.
                tcInfNfse retorno = ((tcCompNfse)rpsRetorno.Items[0]).Nfse.InfNfse;

                var newNfse = new Data.NFSe
                {
                    EmissionDate = retorno.DataEmissao,
                    CompanyID = bill.CompanyID,
                    BillingID = bill.BillingID,
                    NumNfse = Convert.ToInt32(retorno.Numero), // Nota: Gerada
                    Status = 1, // Nota: Gerada 
                    VerificationCode = retorno.CodigoVerificacao,
                    NfseXml = xmlRetorno
                };

                // The record is saved only after the web service has issued the invoice; if
                // SaveChanges fails, the issued invoice is not stored and status lists the reply's
                // messages, if any.
                context.NFSes.Add(newNfse);
                context.SaveChanges();
                nfse = newNfse;
                valReturn = true;
            }
            catch (Exception)
            {
                int tipo = 0;
                // With two items the message list is taken from the second; otherwise from the
                // first. If that item is not a message list, the cast throws from the catch block.
                if(rpsRetorno.Items.Count() == 2 ) { tipo = 1; }

                ListaMensagemRetorno retorno = (ListaMensagemRetorno)rpsRetorno.Items[tipo];
                var sbStatus = new StringBuilder();
                foreach (var msg in retorno.MensagemRetorno)
                {
                    sbStatus.Append("Cód: " + msg.Codigo);
                    sbStatus.Append("Mensagem: " + msg.Mensagem);
                    sbStatus.Append("Correção: " + msg.Correcao);
                    sbStatus.Append("<br />");
                }
                status = sbStatus.ToString();
            }

            return valReturn;
        }

        public string GetNFSeLink(string numNFSe, string verificationCode, bool downloadXmlLink)
        {
            if (downloadXmlLink)
            {
                // Hyphens are removed from the verification code before it goes into the link
                // format.
                return string.Format(NFSeSettings.DownloadUrlOfNFSe, numNFSe, verificationCode.Replace("-", string.Empty));
            }
            else
            {
                return string.Format(NFSeSettings.UrlOfNFSe, NFSeSettings.InscriptionOfCompanyInNFSe, numNFSe, verificationCode.Replace("-", string.Empty));
            }
        }
        public string GetNFSeLink(string numNFSe, string verificationCode)
        {
            return GetNFSeLink(numNFSe, verificationCode, false);
        }
        public Data.NFSe GetNFSeByBillId(int billId)
        {
            return context.NFSes.FirstOrDefault(i => i.BillingID == billId);
        }

        public Data.NFSe GetNFSeById(int nfseId)
        {
            return context.NFSes.FirstOrDefault(i => i.NfseID == nfseId);
        }

        public Data.NFSe GetNFSe(int numNFSe, string verificationCode)
        {
            verificationCode = verificationCode.Replace("-", string.Empty);
            // A code stored as "ABCD-EFGH" is found from either "ABCDEFGH" or "ABCD-EFGH"; fewer
            // than eight characters after removing hyphens make Substring throw.
            var codFormt = verificationCode.Substring(0, 4) + "-" + verificationCode.Substring(4, 4);
            return context.NFSes.FirstOrDefault(i => i.NumNfse == numNFSe && i.VerificationCode == codFormt);
        }
        public Data.NFSe GetNFSe(string numNFSe, string verificationCode)
        {
            // A non-numeric number throws FormatException; null becomes 0.
            var numNFSeInt = Convert.ToInt32(numNFSe);
            return GetNFSe(numNFSeInt, verificationCode);
        }

        /// <summary>
        /// Get the NFSe custom text to email.
        /// </summary>
        /// <param name="billId">The Bill where the NFSe is.</param>
        /// <returns>the HTML</returns>
        public string GetNFSeEmailText(int billId)
        {
            var nfse = GetNFSeByBillId(billId);
            if(nfse == null)
            {
                return string.Empty;
            }
            var linkRPS = GetNFSeLink(nfse.NumNfse.ToString(), nfse.VerificationCode);
            // The same link fills both the {0} and {1} placeholders of the template.
            return string.Format(NFSeSettings.EmailTextTemplate, linkRPS, linkRPS);
        }

        private List<X509Certificate> GetCertificates()
        {
            List<X509Certificate> certificates = new List<X509Certificate>();
            // The default store is the current user's personal store.
            X509Store store = new X509Store();

            store.Open(OpenFlags.ReadOnly);
            int cnt = store.Certificates.Count;

            for (int i = 0; i < cnt; i++)
            {
                X509Certificate cert = store.Certificates[i];
                certificates.Add(cert);
            }
            return certificates;
        }

        public static X509Certificate2 GetIXVETECCertificate()
        {
            string path = string.Empty;
            try
            {
                path = ConfigurationManager.AppSettings["CertificatesLocation"] + "IXVETEC.pfx";
                return new X509Certificate2(path, "CERTIFICATE_PASSWORD");
            }
            catch (Exception ex)
            {
                // Only the inner exception is kept, so the outer error message is lost; the path
                // goes into the message to show which file was tried.
                throw new Exception("Caminho cert: " + path, ex.InnerException);
            }
        }
    }
}
