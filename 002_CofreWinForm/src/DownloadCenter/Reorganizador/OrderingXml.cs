using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EnumXmlType = XmlLib.EnumXmlType;

namespace CofreWinForm.DownloadCenter.Reorganizador
{
    /// <summary>
    /// Walks every XML under PathIn and copies or moves each into a folder tree under PathOut built
    /// from the file's type and the configured order.
    /// </summary>
    public class OrderingXml 
    {
        private bool _xmlValida;
        private string _xml;
        private XmlOrdering _xmlOrd;
        private string _status;
        private EnumXmlType _type;
        /// <summary>
        /// Instance counters are never reset, so running twice on one object adds the second run's
        /// totals to the first.
        /// </summary>
        private int _counting;
        private int _countingFilter;
        private string _path;

        private FileInfo _fileXml;

        //Caminhos
        public string PathIn { get; set; }
        public string PathOut { get; set; }

        /// <summary>
        /// String que recebe o formato a ordem descrita na tela de configurações
        /// </summary>
        public string TypeOrganization { get; set; }

        //Propriedades de Filtro

        /// <summary>
        /// String que recebe o valor da data inicial para filtro
        /// </summary>
        public string FilterDateFrom { get; set; }

        /// <summary>
        /// String que recebe o valor da data final para filtro
        /// </summary>
        public string FilterDateTo { get; set; }

        /// <summary>
        /// String que recebe CNPJ Emitente para filtro
        /// </summary>
        public string FilterCnpjEmit { get; set; }

        /// <summary>
        /// String que recebe CNPJ Destinatario para filtro
        /// </summary>
        public string FilterCnpjDest { get; set; }

        //Propriedades de Configuração
        
        /// <summary>
        /// Booleano que diz se remove ou se copia a XML escolhida pelo usuário
        /// </summary>
        public bool Removing { get; set; }

        /// <summary>
        /// Booleano que diz se vai renomear a XML para o próprio NNF dela, para facilitar a busca
        /// </summary>
        public bool RenameNumberXml { get; set; }

        /// <summary>
        /// Booleano que diz se pega a chave da XML e a põe como nome do arquivo
        /// </summary>
        public bool RenameKeyXml { get; set; }

        /// <summary>
        /// Booleano que diz se filtrará as XML's
        /// </summary>
        public bool AddFilter { get; set; }

        public bool SepareteProtocol { get; set; }

        /// <summary>
        /// metodo que recebe como parametro a classe de ordenação, e a partir dos atributos dela pesquisa as XML's da pasta informada, e baseado no filtro vai ordenando as XML's
        /// </summary>
        /// <param name="ordering"></param>
        public void Reorganizando(object sender,OrderingXml ordering)
        {

            //CRIANDO VARIAVEIS E PEGANDO AS XML's DAS PASTAS PARA A REORGANIZAÇÃO

            var pesquisa = new DirectoryInfo(ordering.PathIn);
            // The tree is listed twice; files added or removed between the listings can push
            // progress past 100. An empty folder leaves the loop unentered, so the zero divisor is
            // never used.
            var sizeProc = pesquisa.GetFiles("*.xml", SearchOption.AllDirectories).Count();
            foreach (var file in pesquisa.GetFiles("*.xml", SearchOption.AllDirectories))
            {
                _counting++;

                // Integer percent, e.g. file 3 of 7 gives 42; zero values are skipped.
                var progress = _counting * 100 / sizeProc;
                // sender must be a BackgroundWorker with progress reporting on, or ReportProgress
                // fails.
                BackgroundWorker worker = sender as BackgroundWorker;
                if (progress > 0)
                {
                    worker.ReportProgress(progress);
                }
                _xmlOrd = new XmlOrdering();
                try
                {
                    using (var fs = new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        using (var sr = new StreamReader(fs))
                        {
                            _xml = sr.ReadToEnd();
                        }
                    }

                    //preparando a classe XmlOrdering para preencher com os valores da xml atual a ser ordenada 

                    _xmlValida = _xmlOrd.IsXmlValid(_xml, out _status, out _xmlOrd,out _type);
                    // The file being processed is the one copied or moved, even when two subfolders
                    // hold the same file name.
                    _fileXml = file;

                    //VERIFICAÇÃO SE NESTA XML SERÁ APLICADO FILTRO E SE SE ENQUADRA
                    if (ordering.AddFilter)
                    {
                        if (!SearchFilter(ordering, _xmlOrd))
                        {
                            // Filtered-out files still counted in _counting, but the final message
                            // uses _countingFilter when filtering is on.
                            continue;
                        }
                    }

                    

                    //REALIZANDO VERIFICAÇÕES DE VALIDAÇÃO DA XML PARA APLICAÇÃO DO PATH CORRETO E ORDENS CORRETAS

                    if (_xmlValida)
                    {
                        if (_xmlOrd.XmlType == EnumXmlType.Procevento)
                        {
                            _path = ordering.PathOut + OrganizacaoEvento(_xmlOrd);
                        }
                        else if(_xmlOrd.XmlType == EnumXmlType.NFe && ordering.SepareteProtocol && _xmlOrd.Protocolo == "Sem Protocolo")
                        {
                            // Only NFe with the exact "Sem Protocolo" marker goes here, and only
                            // when the option is set; events always use the event layout.
                            _path = ordering.PathOut + "\\NFe (Sem Protocolo)";
                        }
                        else
                        {
                            _path = ordering.PathOut + OrganizacaoDinamica(_xmlOrd, ordering.TypeOrganization);
                        }
                    }
                    else
                    {
                        _path = ordering.PathOut + "\\XML(s) Inválido(s)"; // Caso XML esteja em alguma validação que não permita ordenação até ela será movida para essa pasta
                    }

                    //ETAPA DE VERIFICAÇÃO DA CONFIGURAÇÃO DE RENOMEAÇÃO DE XML PASSADA PELO USUÁRIO
                    if (ordering.RenameNumberXml && _xmlOrd.XmlType != EnumXmlType.Procevento)
                    {
                        if (_xmlOrd.NumNFe.ToString() != "")
                        {
                            FilePathProcess(_path, _xmlOrd.NumNFe + ".xml", ordering.Removing);
                        }
                        else if (_xmlOrd.NumCFe.ToString() != "")
                        {
                            FilePathProcess(_path, _xmlOrd.NumCFe + ".xml", ordering.Removing);
                        }
                        else
                        {
                            FilePathProcess(_path, file.Name, ordering.Removing);
                        }
                    }
                    else if (ordering.RenameKeyXml)
                    {
                        if (!string.IsNullOrEmpty(_xmlOrd.XmlKey))
                        {
                            FilePathProcess(_path, _xmlOrd.XmlKey + ".xml", ordering.Removing);
                        }
                        else
                        {
                            FilePathProcess(_path, file.Name, ordering.Removing);
                        }

                    }
                    else
                    {
                        FilePathProcess(_path, file.Name, ordering.Removing);
                    }
                }
                catch (Exception)

                {
                    // Any failure, including a filter or path error, sends the file to the invalid
                    // folder; a second failure inside this handler escapes the loop.
                    _path = ordering.PathOut + "\\XML(s) Inválido(s)";

                    if (ordering.RenameNumberXml)
                    {
                        if (!string.IsNullOrEmpty(_xmlOrd?.NumNFe.ToString()))
                        {
                            FilePathProcess(_path, _xmlOrd.NumNFe + ".xml", ordering.Removing);
                        }
                        else if (!string.IsNullOrEmpty(_xmlOrd?.NumCFe.ToString()))
                        {
                            FilePathProcess(_path, _xmlOrd.NumCFe + ".xml", ordering.Removing);
                        }
                        else
                        {
                            FilePathProcess(_path, file.Name, ordering.Removing);
                        }
                    }
                    else
                    {
                        FilePathProcess(_path, file.Name, ordering.Removing);
                    }

                }
            }

            // Reads this instance's AddFilter, not ordering.AddFilter; the two agree only when the
            // method runs on the same object it receives.
            if (AddFilter)
            {
                MessageBox.Show("Organização de XML's realizada com sucesso!\n" + "Total de XMLs Organizadas: " + _countingFilter);
                return;
            }
            
            MessageBox.Show("Organização de XML's realizada com sucesso!\n" + "Total de XMLs Organizadas: " + _counting);
        }

        /// <summary>
        /// Builds "\Type\segment..." from the slash-separated key list, e.g.
        /// "AnoEmissao/MesEmissao" gives "\Nfe\2023\Janeiro". Unknown keys and empty values add no
        /// level.
        /// </summary>
        private string OrganizacaoDinamica(XmlOrdering xml, string ordering)
        {
            string path = "";
            string[] newOrder = ordering.Split('/');

            path = path + "\\" + xml.XmlType.ToString();

            foreach (var nav in newOrder)
            {
                
                if (nav == "AnoEmissao")
                {
                    // ToString of a number is never empty, so year, month and day levels are
                    // always added.
                    if (!string.IsNullOrEmpty(xml.YearEmission.ToString()))
                    {
                        path = path + "\\" + xml.YearEmission;
                    }
                }

                if (nav == "MesEmissao")
                {
                    if (!string.IsNullOrEmpty(xml.MonthEmission.ToString()))
                    {
                        path = path + "\\" + ConvertMonth(xml.MonthEmission);
                    }
                }

                if (nav == "DiaEmissao")
                {
                    if (!string.IsNullOrEmpty(xml.DayEmission.ToString()))
                    {
                        path = path + "\\" + xml.DayEmission;
                    }
                }

                if (nav == "CnpjDest")
                {
                    if (!string.IsNullOrEmpty(xml.CnpjDest))
                    {
                        path = path + "\\" + PathSegment(xml.CnpjDest);
                    }
                }

                if (nav == "CnpjEmit")
                {
                    if (!string.IsNullOrEmpty(xml.CnpjEmit))
                    {
                        path = path + "\\" + PathSegment(xml.CnpjEmit);
                    }
                }

                if (nav == "IeDest")
                {
                    if (!string.IsNullOrEmpty(xml.IEDest))
                    {
                        path = path + "\\" + PathSegment(xml.IEDest);
                    }
                }

                if (nav == "IeEmit")
                {
                    if (!string.IsNullOrEmpty(xml.IEEmit))
                    {
                        path = path + "\\" + PathSegment(xml.IEEmit);
                    }
                }

                if (nav == "RzSocialDest")
                {
                    if (!string.IsNullOrEmpty(xml.CompanyNameDest))
                    {
                        path = path + "\\" + PathSegment(xml.CompanyNameDest);
                    }
                }

                if (nav == "RzSocialEmi")
                {
                    if (!string.IsNullOrEmpty(xml.CompanyNameEmit))
                    {
                        path = path + "\\" + PathSegment(xml.CompanyNameEmit);
                    }
                }

                if (nav == "UFDest")
                {
                    if (!string.IsNullOrEmpty(xml.UFDest))
                    {
                        path = path + "\\" + PathSegment(xml.UFDest);
                    }
                }

                if (nav == "UFEmit")
                {
                    if (!string.IsNullOrEmpty(xml.UFEmit))
                    {
                        path = path + "\\" + PathSegment(xml.UFEmit);
                    }
                }

                if (nav == "CnpjTom")
                {
                    if (!string.IsNullOrEmpty(xml.CnpjTom))
                    {
                        path = path + "\\" + PathSegment(xml.CnpjTom);
                    }
                }

                if (nav == "CnpjRem")
                {
                    if (!string.IsNullOrEmpty(xml.CnpjRem))
                    {
                        path = path + "\\" + PathSegment(xml.CnpjRem);
                    }
                }
                if (nav == "protocolo")
                {
                    if (!string.IsNullOrEmpty(xml.Protocolo))
                    {
                        path = path + "\\" + PathSegment(xml.Protocolo);
                    }
                }
            }

            return path;
        }

        private string OrganizacaoEvento(XmlOrdering xml)
        {
            var pathEvento = "\\" + xml.XmlType + "\\" + PathSegment(Convert.ToString(xml.TypeEvent));

            return pathEvento;
        }

        /// <summary>
        /// Swaps characters invalid in file names for '_' and trims trailing dots and spaces, which
        /// Windows drops; a value left empty becomes "_" so no level collapses.
        /// </summary>
        private static string PathSegment(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            var invalid = Path.GetInvalidFileNameChars();
            var segment = new string(value.Select(c => invalid.Contains(c) ? '_' : c).ToArray()).TrimEnd('.', ' ');
            return segment.Length == 0 ? "_" : segment;
        }

        public string ConvertMonth(int month)
        {
            switch (month)
            {
                case 1:
                    return "Janeiro";
                case 2:
                    return "Fevereiro";
                case 3:
                    return "Marco";
                case 4:
                    return "Abril";
                case 5:
                    return "Maio";
                case 6:
                    return "Junho";
                case 7:
                    return "Julho";
                case 8:
                    return "Agosto";
                case 9:
                    return "Setembro";
                case 10:
                    return "Outubro";
                case 11:
                    return "Novembro";
                case 12:
                    return "Dezembro";
                default:
                    // Months outside 1 to 12 still produce a folder, named "00".
                    return "00";
            }
        }
        

        private void FilePathProcess(string path, string fileName, bool removing)
        {
            fileName = PathSegment(fileName);
            var pesqDir = new DirectoryInfo(path);
            // Creates the whole chain and is a no-op when the folder exists; pesqDir was built
            // before, but Exists reads the disk on its first use, after this.
            Directory.CreateDirectory(path);
            var newFilePath = string.Empty;

            if (pesqDir.Exists)
            {
                newFilePath = Path.Combine(path, fileName);
            }

            if (removing)
            {
                // Moving does not handle a name clash; an existing target throws and the caller's
                // handler then sends the file to the invalid folder.
                _fileXml.MoveTo(newFilePath);
                
            }
            else
            {
                try
                {
                    _fileXml.CopyTo(newFilePath);
                }
                catch (Exception e)
                {
                    // The clash is detected by checking whether the target file already exists.
                    if (File.Exists(newFilePath))
                    {
                        var arrayPesq = pesqDir.GetFiles("*.xml").ToArray();
                        // Suffix is one more than the existing copies, e.g. with 123.xml and
                        // 123(1).xml present the new copy is 123(2).xml; names that merely contain
                        // "123(" also count.
                        var count = arrayPesq.Count(x => x.Name.Contains(fileName.Replace(".xml", "") + "("));
                        _fileXml.CopyTo(Path.Combine(path, $"{fileName.Replace(".xml", "")}({count + 1}).xml"));
                        
                    }
                    else
                    {
                        _fileXml.CopyTo(newFilePath);
                    }

                }
                
            }
        }

        /// <summary>
        /// Metodo que faz a pesquisa das xml's baseado no filtro de datas
        /// </summary>
        /// <param name="ordering"></param>
        /// <param name="xml"></param>
        /// <returns></returns>
        private bool SearchFilter(OrderingXml ordering,XmlOrdering xml)
        {

            // Defaults bound the range when a date field is blank or shorter than 10 characters; a
            // failed TryParse sets the start bound to DateTime.MinValue and keeps the default end.
            DateTime dateStart = new DateTime(2000, 01, 01);
            DateTime dateEnd = new DateTime(2040, 01, 01);
            bool retorno = false;

            if (ordering.FilterDateFrom.Length >= 10)
            {
                DateTime.TryParse(ordering.FilterDateFrom, out dateStart);
            }

            if (ordering.FilterDateTo.Length >= 10)
            {
                DateTime parsedEnd;
                if (DateTime.TryParse(ordering.FilterDateTo, out parsedEnd))
                {
                    dateEnd = parsedEnd.Date.AddDays(1).AddTicks(-1);
                }
            }

            if (xml.EmissionDate >= dateStart && xml.EmissionDate <= dateEnd)
            {
                if (ordering.FilterCnpjDest == "" && ordering.FilterCnpjEmit == "")
                {
                    retorno  = true;
                }
                else
                {

                    // When both tax IDs are given both checks must match.
                    if (ordering.FilterCnpjDest != "")
                    {
                        retorno = ordering.FilterCnpjDest == xml.CnpjDest;
                    }

                    if (ordering.FilterCnpjEmit != "")
                    {
                        retorno = (ordering.FilterCnpjDest == "" || retorno) && ordering.FilterCnpjEmit == xml.CnpjEmit;
                    }
                }

               
            }

            // Counts matches only; these are the total shown at the end when filtering.
            if (retorno)
            {
                _countingFilter ++;
            }

            return retorno;
        }

    }
}
