/*
 * Keeps one shared catalog of NF-e XML element names. Each entry pairs an element name with a
 * display label, the name of its enclosing element and a flag that splits item-level entries from
 * note-level ones. Reading the static ListXmlFields builds the catalog on first use by running the
 * parameterless constructor. That constructor does nothing except assign a freshly built list
 * through the static setter, while the four-argument constructor creates the single entries
 * without touching shared state. Three more static arrays each read the lines of a text file in
 * the application-data folder on first use and keep them until a setter replaces them.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RelatorioEditavel
{
    /// <summary>
    /// Each instance is one catalog entry, and the class also holds static state: the catalog and
    /// three cached line arrays, shared by every caller in the process until a setter replaces
    /// them. Entries form a tree by name only. A child points at its parent through the ParentName
    /// text, not through an object reference, and the same element name can appear under several
    /// parents. Telling entries apart therefore takes more than PathName alone.
    /// </summary>
    public class NFeXmlFields
    {
        /// <summary>
        /// Backing store for the catalog. It stays null until the getter builds it or a caller
        /// assigns it. The list is mutable and handed out by reference, so adding or removing items
        /// through ListXmlFields changes what every later reader sees. That lasts until the
        /// parameterless constructor runs again and installs a newly built list in its place.
        /// </summary>
        private static List<NFeXmlFields> _listXmlFields;
        /// <summary>
        /// Text shown for the entry. The constructor falls back to PathName when no label is given.
        /// Catalog rows read like 'Número do Doc. (nNF)', while an entry built as new
        /// NFeXmlFields("nNF", "ide", false) would carry the plain label 'nNF'.
        /// </summary>
        public string FriendlyName { get; set; }
        public string PathName { get; set; }
        /// <summary>
        /// True for the item-level roots 'nItem', 'prod', 'imposto', 'impostoDevol' and 'infAdProd'
        /// and for every entry below them. It is false for the note header, the totals, transport,
        /// export and protocol groups. 'cobr' and 'pag' are each listed twice as roots, once with
        /// each flag value and with different labels, so here the flag is what separates the two
        /// rows of each pair.
        /// </summary>
        public bool IsFromProduct { get; set; }

        /// <summary>
        /// Name of the enclosing element, or null for a root such as 'ide', 'emit' or 'prod'. The
        /// tree is followed by matching this text against other entries' PathName. For example,
        /// 'nLacre' names 'lacres', which names 'vol', which names 'transp', whose parent is null.
        /// One name can match several entries: 'vIPIDevol' names 'IPI', which is listed under both
        /// 'imposto' and 'impostoDevol'.
        /// </summary>
        public string ParentName { get; set; }

        /// <summary>
        /// Builds one catalog entry by copying the arguments into the four properties. It neither
        /// reads nor writes any static member, so the parameterless constructor can call it for
        /// every catalog row without re-entering itself or resetting the shared list. friendlyName
        /// is optional and counts as missing when it is null or empty.
        /// </summary>
        public NFeXmlFields(string pathName, string parentName, bool isFromProduct, string friendlyName = "")
        {
            // Null and empty both count as having no label. A label made only of spaces is not
            // empty, so it is kept as given rather than replaced by the element name.
            if (string.IsNullOrEmpty(friendlyName))
            {
                // Fallback: the raw element name doubles as the label. If pathName is itself null,
                // FriendlyName ends up null as well. For example, new NFeXmlFields(null, "ide",
                // false) gives an entry whose label and PathName are both null.
                FriendlyName = pathName;
            }
            else
            {
                // The caller's label is stored unchanged, with no trimming and no check that it
                // mentions the element name. Every row of the catalog passes a non-empty label, so
                // inside the catalog this branch is the one taken for each entry.
                FriendlyName = friendlyName;
            }
            // Stored as given with no validation, so null, empty or repeated element names are all
            // accepted here.
            PathName = pathName;
            // Null marks a root. Any other text is meant to match the PathName of some other
            // entry, but nothing here checks that such an entry exists or that it comes earlier in
            // the list.
            ParentName = parentName;
            // Copied unchanged and not derived from the parent, so the constructor itself does not
            // force a child's flag to agree with its parent's flag. Within the catalog the two do
            // agree.
            IsFromProduct = isFromProduct;
        }
        /// <summary>
        /// Shared catalog of all entries. Reading it builds the default list on demand. Assigning
        /// it replaces the list for every later reader, and assigning null makes the next read
        /// rebuild the default catalog from scratch.
        /// </summary>
        public static List<NFeXmlFields> ListXmlFields
        {
            // The first read pays for constructing every entry. Later reads return the same list
            // object, so all callers share one mutable instance rather than each getting a copy.
            get
            {
                // Null means neither an earlier read nor an assignment has supplied a list yet. An
                // empty list assigned through the setter is not null, so it is returned as it is
                // and the default catalog is not rebuilt over it.
                if (_listXmlFields == null)
                {
                    // The constructed object is not kept. What matters is the constructor's side
                    // effect of assigning the static list through the setter. After this line
                    // _listXmlFields is no longer null, so the return below yields the freshly
                    // built catalog.
                    new NFeXmlFields();
                }

                // Returns the same reference on every read until the setter or another run of the
                // parameterless constructor swaps it. Readers holding an older reference keep
                // seeing the old list after such a swap.
                return _listXmlFields;
            }
            // Lets callers substitute their own list. It is also the route the parameterless
            // constructor uses to install the default catalog, so the constructor and outside
            // callers overwrite the same field.
            set
            {
                // No copy is made: the caller's list object becomes the shared one, and any later
                // change that caller makes to it is seen by every reader.
                _listXmlFields = value;
            }
        }

        /// <summary>
        /// Cached lines of ListCompany.txt. It stays null until the first read or an assignment,
        /// and it is independent of the other two cached arrays, so loading one file does not load
        /// the others.
        /// </summary>
        private static string[] _arrayCodeSKF;
        /// <summary>
        /// Lines of the ListCompany.txt file, read once and then served from the cache. Each line
        /// of the file becomes one array element with its line terminator removed. A blank line
        /// becomes an empty string element rather than being skipped.
        /// </summary>
        public static string[] ArrayCodeSKF
        {
            // Goes to disk only while the cache is null. Edits made to the file after the first
            // successful read stay unseen until the setter clears or replaces the array.
            get
            {
                // An empty file yields a non-null array of length zero. That counts as loaded, so
                // the file is not read again on later calls.
                if (_arrayCodeSKF == null)
                {
                    // The path is the application-data folder followed by a fixed subfolder and
                    // the file name, joined with backslashes as on Windows. If the folder or file
                    // is missing, File.ReadAllLines throws and the exception leaves the getter.
                    // The field then stays null, so the next read tries the file again. Text is
                    // decoded as UTF-8 unless a byte order mark says otherwise.
                    _arrayCodeSKF = File.ReadAllLines(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\IXVETEC\\Cofre\\DownloadCenter\\ListCompany.txt");
                }
                // The same array instance comes back on every read. A caller that overwrites an
                // element changes what all later readers get.
                return _arrayCodeSKF;
            }
            // Lets the array be supplied without touching the file system. Assigning null makes
            // the next read load the file again.
            set
            {
                // Keeps the caller's array reference itself, not a copy of its elements.
                _arrayCodeSKF = value;
            }
        }

        /// <summary>
        /// Cached lines of CFOP.txt. Null until first read or assignment, and kept separately from
        /// the other two arrays.
        /// </summary>
        private static string[] _arrayCFOPSKF;
        /// <summary>
        /// Lines of the CFOP.txt file in the same folder as ListCompany.txt. It follows the same
        /// load-once pattern: one element per line, terminators removed, blank lines kept as empty
        /// strings.
        /// </summary>
        public static string[] ArrayCFOPSKF
        {
            // Reads the file only when nothing is cached. Later changes to the file on disk are
            // not picked up until the setter resets the array.
            get
            {
                // A zero-length array from an empty file is not null, so it stays cached and the
                // file is not re-read.
                if (_arrayCFOPSKF == null)
                {
                    // Same folder as the other two files; only the file name differs. A missing
                    // file or folder makes File.ReadAllLines throw out of the getter and leaves
                    // the cache null, so every later read retries until the file appears or the
                    // setter supplies an array.
                    _arrayCFOPSKF = File.ReadAllLines(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\IXVETEC\\Cofre\\DownloadCenter\\CFOP.txt");
                }
                // Hands out the cached array itself, so readers share one instance and see each
                // other's element changes.
                return _arrayCFOPSKF;
            }
            // Lets an array be installed directly, for example one built in memory. Null resets
            // the cache so the next read goes back to the file.
            set
            {
                // Stores the reference as given; the array is not copied or checked.
                _arrayCFOPSKF = value;
            }
        }

        /// <summary>
        /// Cached lines of CFOPNOP.txt, independent of the CFOP.txt cache even though the two files
        /// sit side by side.
        /// </summary>
        private static string[] _arrayCFOPNOPSKF;
        /// <summary>
        /// Lines of the CFOPNOP.txt file, loaded on first read and then kept. One element per line
        /// with terminators removed; blank lines stay as empty strings.
        /// </summary>
        public static string[] ArrayCFOPNOPSKF
        {
            // Touches the file system only while the cache is null. After a successful load the
            // file is not consulted again unless the setter resets the cache.
            get
            {
                // An empty file produces a non-null, zero-length array, which the check treats as
                // already loaded.
                if (_arrayCFOPNOPSKF == null)
                {
                    // Built from the same folder as the two other files. If the file cannot be
                    // read, the exception from File.ReadAllLines leaves the getter and the field
                    // stays null, so the next read tries again.
                    _arrayCFOPNOPSKF = File.ReadAllLines(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\IXVETEC\\Cofre\\DownloadCenter\\CFOPNOP.txt");
                }
                // Returns the shared cached array; element changes made by one reader are visible
                // to every other reader.
                return _arrayCFOPNOPSKF;
            }
            // Allows an array to replace the file's contents in memory. Assigning null forces a
            // reload from disk on the next read.
            set
            {
                // Keeps the given reference without copying it.
                _arrayCFOPNOPSKF = value;
            }
        }

        /// <summary>
        /// Rebuilds the default catalog and installs it as the shared list through the
        /// ListXmlFields setter. The object being constructed gets no values of its own: its
        /// FriendlyName, PathName and ParentName stay null and IsFromProduct stays false. Each run,
        /// whether from the getter or from any other new NFeXmlFields(), discards the current
        /// shared list and puts a fresh copy in its place. That includes a list a caller assigned
        /// and any entries a caller added.
        /// </summary>
        public NFeXmlFields()
        {
            // The collection initializer adds entries in the order written, and the finished list
            // is assigned only after every entry exists. The first rows are the roots of the note
            // header, each with a null parent, followed by group children. Position does not
            // reliably mean hierarchy: the item-level block sits between the 'total' root and the
            // 'ICMSTot' children, so hierarchy has to come from names. Most labels repeat the
            // element name in parentheses, as in 'Série do Doc. (serie)'. Depth varies; 'qBCProd'
            // under 'CIDE' under 'comb' under 'prod' reaches four levels.
            ListXmlFields = new List<NFeXmlFields>
            {
                new NFeXmlFields("infNFe/@Id",null, false, friendlyName: "Chave NF-e (infNFe/@Id)"),
                new NFeXmlFields("infNFe/@versao",null, false, friendlyName: "Versão (infNFe/@versao)"),
                new NFeXmlFields("ide",null, false, friendlyName: "Identif. da NF-e (ide)"),
                new NFeXmlFields("emit",null, false, friendlyName: "Emitente da NF-e (emit)"),
                new NFeXmlFields("avulsa",null, false, friendlyName: "Inf. do fisco emit (avulsa)"),
                new NFeXmlFields("dest",null, false, friendlyName: "Dest da NF-e (dest)"),
                new NFeXmlFields("retirada",null, false, friendlyName: "Loc. de retirada (retirada)"),
                new NFeXmlFields("entrega",null, false, friendlyName: "Loc. de entrega (entrega)"),
                new NFeXmlFields("autXML",null, false, friendlyName: "Auto. para down. XML da NF-e (autXML)"),
                new NFeXmlFields("total",null, false, friendlyName: "Totais da NF-e (total)"),
                new NFeXmlFields("transp",null, false, friendlyName: "Inf. do Transporte (transp)"),
                new NFeXmlFields("cobr",null, false, friendlyName: "Grupo Cobrança (cobr)"),
                new NFeXmlFields("pag",null, false, friendlyName: "Formas de Pagamento (pag)"),
                new NFeXmlFields("exporta",null, false, friendlyName: "Grupo Exportação (exporta)"),
                new NFeXmlFields("infAdic",null, false, friendlyName: "Inf Adicionais (infAdic)"),
                new NFeXmlFields("protNFe",null, false, friendlyName: "Prot. de recebimento da NFe"),
                new NFeXmlFields("cUF","ide", false, friendlyName: "UF do emit. (cUF)"),
                new NFeXmlFields("cNF","ide", false, friendlyName: "Cód. Numérico (cNF)"),
                new NFeXmlFields("natOp","ide", false, friendlyName: "Nat. da Opera. (natOp)"),
                new NFeXmlFields("indPag","ide", false, friendlyName: "Ind. da forma de pag. (indPag)"),
                new NFeXmlFields("mod","ide", false, friendlyName: "Cód. Modelo do Doc. (mod)"),
                new NFeXmlFields("serie","ide", false, friendlyName: "Série do Doc. (serie)"),
                new NFeXmlFields("nNF","ide", false, friendlyName: "Número do Doc. (nNF)"),
                new NFeXmlFields("dhEmi","ide", false, friendlyName: "Data e hora de emissão (dhEmi)"),
                new NFeXmlFields("dEmi","ide", false, friendlyName: "Data e hora de emissão (dEmi)"),
                new NFeXmlFields("dhSaiEnt","ide", false, friendlyName: "Data/Hora de Saída/Entr. (dhSaiEnt)"),
                new NFeXmlFields("dSaiEnt","ide", false, friendlyName: "Data de Saída/Entr. (dSaiEnt - NFe 2.0)"),
                new NFeXmlFields("hSaiEnt","ide", false, friendlyName: "Hora de Saída/Entr. (hSaiEnt - NFe 2.0)"),
                new NFeXmlFields("tpNF","ide", false, friendlyName: "Tipo de Operação (tpNF)"),
                new NFeXmlFields("idDest","ide", false, friendlyName: "Ident. de local de destino (idDest)"),
                new NFeXmlFields("cMunFG","ide", false, friendlyName: "Código do Município (cMunFG)"),
                new NFeXmlFields("tpImp","ide", false, friendlyName: "Formato de Impressão (tpImp)"),
                new NFeXmlFields("tpEmis","ide", false, friendlyName: "Tipo de Emissão (tpEmis)"),
                new NFeXmlFields("cDV","ide", false, friendlyName: "Dígito Verificador da Chave (cDV)"),
                new NFeXmlFields("tpAmb","ide", false, friendlyName: "Identificação do Ambiente (tpAmb)"),
                new NFeXmlFields("finNFe","ide", false, friendlyName: "Finalidade de emissão (finNFe)"),
                new NFeXmlFields("indFinal","ide", false, friendlyName: "Oper. com Consumidor final (indFinal)"),
                new NFeXmlFields("indPres","ide", false, friendlyName: "Ind. de pres. do comprador (indPres)"),
                new NFeXmlFields("procEmi","ide", false, friendlyName: "Processo de emissão (procEmi)"),
                new NFeXmlFields("verProc","ide", false, friendlyName: "Versão do Processo (verProc)"),
                new NFeXmlFields("NFref","ide", false, friendlyName: "Informação de Documentos (NFref)"),
                new NFeXmlFields("dhCont","ide", false, friendlyName: "Data/Hora entr. em cont. (dhCont)"),
                new NFeXmlFields("xJust","ide", false, friendlyName: "Just. da entr. em cont. (xJust)"),
                new NFeXmlFields("refNFe","NFref", false, friendlyName: "Chave de acesso (refNFe)"),
                new NFeXmlFields("refNFP","NFref", false, friendlyName: "Inf. da NF de prod. rural (refNFP)"),
                new NFeXmlFields("refCTe","NFref", false, friendlyName: "Chave de acesso do CT-e (refCTe)"),
                new NFeXmlFields("refECF","NFref", false, friendlyName: "Inf. do Cupom Fiscal (refECF)"),
                new NFeXmlFields("refNF","NFref", false, friendlyName: "Inf. da NF mod. 1 (refNF)"),
                new NFeXmlFields("cUF","refNF", false, friendlyName: "Cód. da UF do emit. (cUF)"),
                new NFeXmlFields("AAMM","refNF", false, friendlyName: "Ano/Mês emissão (AAMM)"),
                new NFeXmlFields("CNPJ","refNF", false, friendlyName: "CNPJ do emit. (CNPJ)"),
                new NFeXmlFields("mod","refNF", false, friendlyName: "Mod. do Doc. (mod)"),
                new NFeXmlFields("serie","refNF", false, friendlyName: "Série do Doc. (serie)"),
                new NFeXmlFields("nNF","refNF", false, friendlyName: "Número do Doc. (nNF)"),
                new NFeXmlFields("cUF","refNFP", false, friendlyName: "Cód. da UF do emit. (cUF)"),
                new NFeXmlFields("AAMM","refNFP", false, friendlyName: "Ano/Mês emissão (AAMM)"),
                new NFeXmlFields("CNPJ","refNFP", false, friendlyName: "CNPJ do emit. (CNPJ)"),
                new NFeXmlFields("CPF","refNFP", false, friendlyName: "CPF do emit. (CPF)"),
                new NFeXmlFields("CNPJCPF","refNFP", false, friendlyName: "CNPJ/CPF do emi. (CNPJCPF)"),
                new NFeXmlFields("IE","refNFP", false, friendlyName: "IE do emit. (IE)"),
                new NFeXmlFields("mod","refNFP", false, friendlyName: "Mod. do Doc. (mod)"),
                new NFeXmlFields("serie","refNFP", false, friendlyName: "Série do Doc. (serie)"),
                new NFeXmlFields("nNF","refNFP", false, friendlyName: "Número do Doc. (nNF)"),
                new NFeXmlFields("mod","refECF", false, friendlyName: "Mod. do Doc. (mod)"),
                new NFeXmlFields("nECF","refECF", false, friendlyName: "Número de ordem (nECF)"),
                new NFeXmlFields("nCOO","refECF", false, friendlyName: "Número do Contador (nCOO)"),
                new NFeXmlFields("CNPJ","emit", false, friendlyName: "CNPJ do emit. (CNPJ)"),
                new NFeXmlFields("CPF","emit", false, friendlyName: "CPF do remet (CPF)"),
                new NFeXmlFields("CNPJCPF","emit", false, friendlyName: "CNPJ/CPF (CNPJCPF)"),
                new NFeXmlFields("xNome","emit", false, friendlyName: "Razão Social/Nome do emit.(xNome)"),
                new NFeXmlFields("xFant","emit", false, friendlyName: "Nome fantasia (xFant)"),
                new NFeXmlFields("enderEmit","emit", false, friendlyName: "Ender. do emit. (enderEmit)"),
                new NFeXmlFields("IE","emit", false, friendlyName: "Inscr. Estad. do Emit. (IE)"),
                new NFeXmlFields("IEST","emit", false, friendlyName: "IE do Subst. Tribut. (IEST)"),
                new NFeXmlFields("xLgr","enderEmit", false, friendlyName: "Logradouro (xLgr)"),
                new NFeXmlFields("nro","enderEmit", false, friendlyName: "Número (nro)"),
                new NFeXmlFields("xCpl","enderEmit", false, friendlyName: "Complemento (xCpl)"),
                new NFeXmlFields("xBairro","enderEmit", false, friendlyName: "Bairro (xBairro)"),
                new NFeXmlFields("cMun","enderEmit", false, friendlyName: "Cód. do município (cMun)"),
                new NFeXmlFields("xMun","enderEmit", false, friendlyName: "Nome do município (xMun)"),
                new NFeXmlFields("UF","enderEmit", false, friendlyName: "Sigla da UF (UF)"),
                new NFeXmlFields("CEP","enderEmit", false, friendlyName: "Cód. do CEP (CEP)"),
                new NFeXmlFields("cPais","enderEmit", false, friendlyName: "Cód. do País (cPais)"),
                new NFeXmlFields("xPais","enderEmit", false, friendlyName: "Nome do País (xPais)"),
                new NFeXmlFields("fone","enderEmit", false, friendlyName: "Telefone (fone)"),
                new NFeXmlFields("IM","emit", false, friendlyName: "Inscrição Municipa (IM)"),
                new NFeXmlFields("CNAE","emit", false, friendlyName: "CNAE fiscal (CNAE)"),
                new NFeXmlFields("CRT","emit", false, friendlyName: "Código de Regime Tributário (CRT)"),
                new NFeXmlFields("CNPJ","avulsa", false, friendlyName: "CNPJ do órgão emit. (CNPJ)"),
                new NFeXmlFields("xOrgao","avulsa", false, friendlyName: "Órgão emit. (xOrgao)"),
                new NFeXmlFields("matr","avulsa", false, friendlyName: "Matr. do agente do Fisco (matr)"),
                new NFeXmlFields("xAgente","avulsa", false, friendlyName: "Nome do agente do Fisco (xAgente)"),
                new NFeXmlFields("fone","avulsa", false, friendlyName: "Telefone (fone)"),
                new NFeXmlFields("UF","avulsa", false, friendlyName: "Sigla da UF (UF)"),
                new NFeXmlFields("nDAR","avulsa", false, friendlyName: "Núm. do Doc. de Arrecadação (nDAR)"),
                new NFeXmlFields("dEmi","avulsa", false, friendlyName: "Data emissão do Doc. (dEmi)"),
                new NFeXmlFields("vDAR","avulsa", false, friendlyName: "Valor Total constante (vDAR)"),
                new NFeXmlFields("repEmi","avulsa", false, friendlyName: "Repartição Fiscal emit. (repEmi)"),
                new NFeXmlFields("dPag","avulsa", false, friendlyName: "Data de pagamento (dPag)"),
                new NFeXmlFields("CNPJ","dest", false, friendlyName: "CNPJ do dest. (CNPJ)"),
                new NFeXmlFields("CPF","dest", false, friendlyName: "CPF do dest. (CPF)"),
                new NFeXmlFields("CNPJCPF","dest", false, friendlyName: "CNPJ/CPF do dest (CNPJCPF)"),
                new NFeXmlFields("idEstrangeiro","dest", false, friendlyName: "Ident. dest. estra. (idEstrangeiro)"),
                new NFeXmlFields("xNome","dest", false, friendlyName: "Razão Social/nome do dest. (xNome)"),
                new NFeXmlFields("enderDest","dest", false, friendlyName: "Endereço do Dest. (enderDest)"),
                new NFeXmlFields("indIEDest","dest", false, friendlyName: "Indic. IE do Dest. (indIEDest)"),
                new NFeXmlFields("IE","dest", false, friendlyName: "Inscr. Estad. do Dest. (IE)"),
                new NFeXmlFields("ISUF","dest", false, friendlyName: "Inscr. na SUFRAMA (ISUF)"),
                new NFeXmlFields("IM","dest", false, friendlyName: "Inscr. Munic. do Tomador do Serv. (IM)"),
                new NFeXmlFields("email","dest", false, friendlyName: "Email (email)"),
                new NFeXmlFields("xLgr","enderDest", false, friendlyName: "Logradouro (xLgr)"),
                new NFeXmlFields("nro","enderDest", false, friendlyName: "Número (nro)"),
                new NFeXmlFields("xCpl","enderDest", false, friendlyName: "Complemento (xCpl)"),
                new NFeXmlFields("xBairro","enderDest", false, friendlyName: "Bairro (xBairro)"),
                new NFeXmlFields("cMun","enderDest", false, friendlyName: "Código do município (cMun)"),
                new NFeXmlFields("xMun","enderDest", false, friendlyName: "Nome do município (xMun)"),
                new NFeXmlFields("UF","enderDest", false, friendlyName: "Sigla da UF (UF)"),
                new NFeXmlFields("CEP","enderDest", false, friendlyName: "Código do CEP (CEP)"),
                new NFeXmlFields("cPais","enderDest", false, friendlyName: "Código do País (cPais)"),
                new NFeXmlFields("xPais","enderDest", false, friendlyName: "Nome do País (xPais)"),
                new NFeXmlFields("fone","enderDest", false, friendlyName: "Telefone (fone)"),
                new NFeXmlFields("CNPJ","retirada", false, friendlyName: "CNPJ (CNPJ)"),
                new NFeXmlFields("CPF","retirada", false, friendlyName: "CPF (CPF)"),
                new NFeXmlFields("CNPJCPF","retirada", false, friendlyName: "CNPJ/CPF (CNPJCPF)"),
                new NFeXmlFields("xLgr","retirada", false, friendlyName: "Logradouro (xLgr)"),
                new NFeXmlFields("nro","retirada", false, friendlyName: "Número (nro)"),
                new NFeXmlFields("xCpl","retirada", false, friendlyName: "Complemento (xCpl)"),
                new NFeXmlFields("xBairro","retirada", false, friendlyName: "Bairro (xBairro)"),
                new NFeXmlFields("cMun","retirada", false, friendlyName: "Código do município (cMun)"),
                new NFeXmlFields("xMun","retirada", false, friendlyName: "Nome do município (xMun)"),
                new NFeXmlFields("UF","retirada", false, friendlyName: "Sigla da UF (UF)"),
                new NFeXmlFields("CNPJ","entrega", false, friendlyName: "CNPJ (CNPJ)"),
                new NFeXmlFields("CPF","entrega", false, friendlyName: "CPF (CPF)"),
                new NFeXmlFields("CNPJCPF","entrega", false, friendlyName: "CNPJ/CPF (CNPJCPF)"),
                new NFeXmlFields("xLgr","entrega", false, friendlyName: "Logradouro (xLgr)"),
                new NFeXmlFields("nro","entrega", false, friendlyName: "Número (nro)"),
                new NFeXmlFields("xCpl","entrega", false, friendlyName: "Complemento (xCpl)"),
                new NFeXmlFields("xBairro","entrega", false, friendlyName: "Bairro (xBairro)"),
                new NFeXmlFields("cMun","entrega", false, friendlyName: "Cód. do município (cMun)"),
                new NFeXmlFields("xMun","entrega", false, friendlyName: "Nome do município (cMun)"),
                new NFeXmlFields("UF","entrega", false, friendlyName: "Sigla da UF (UF)"),
                new NFeXmlFields("CNPJ","autXML", false, friendlyName: "CNPJ Autorizado (CNPJ)"),
                new NFeXmlFields("CPF","autXML", false, friendlyName: "CPF Autorizado (CPF)"),
                new NFeXmlFields("CNPJCPF","autXML", false, friendlyName: "CNPJ/CPF Autorizado (CNPJCPF)"),
                new NFeXmlFields("nItem",null, true, friendlyName: "Número do item (nItem)"),
                new NFeXmlFields("prod",null, true, friendlyName: "Det. de Prod. e Serv. (prod)"),
                new NFeXmlFields("imposto",null, true, friendlyName: "Trib incidentes no Produt (imposto)"),
                new NFeXmlFields("impostoDevol",null, true, friendlyName: "Imposto devolvido (impostoDevol)"),
                new NFeXmlFields("infAdProd",null, true, friendlyName: "Inf Adicionais do Produto (infAdProd)"),
                new NFeXmlFields("cobr",null, true, friendlyName: "Grupo Cobrança (cobr)"),
                new NFeXmlFields("pag",null, true, friendlyName: "Grupo Informações de Pagamento (pag)"),
                new NFeXmlFields("dup","cobr", true, friendlyName: "Grupo Duplicata (dup)"),
                new NFeXmlFields("nDup","dup", true, friendlyName: "Número da Duplicata (nDup)"),
                new NFeXmlFields("dVenc","dup", true, friendlyName: "Data de vencimento (dVenc)"),
                new NFeXmlFields("vDup","dup", true, friendlyName: "Val. da duplicata (vDup)"),
                new NFeXmlFields("tPag","pag", true, friendlyName: "Forma de pagamento (tPag)"),
                new NFeXmlFields("vPag","pag", true, friendlyName: "Valor do Pagamento (vPag)"),
                new NFeXmlFields("card","pag", true, friendlyName: "Grupo de Cartões (card)"),
                new NFeXmlFields("CNPJ","card", true, friendlyName: "CNPJ Credenc. do cartão (CNPJ)"),
                new NFeXmlFields("tBand","card", true, friendlyName: "Bandeira do cartão (tBand)"),
                new NFeXmlFields("cAut","card", true, friendlyName: "Núm. autor. da oper. (cAut)"),
                new NFeXmlFields("cProd","prod", true, friendlyName: "Cód do prod ou serviço (cProd)"),
                new NFeXmlFields("cEAN","prod", true, friendlyName: "cód EAN ou cód de barras (cEAN)"),
                new NFeXmlFields("xProd","prod", true, friendlyName: "Descr do prod ou serv (xProd)"),
                new NFeXmlFields("NCM","prod", true, friendlyName: "Cód NCM com 8 díg ou 2 díg (NCM)"),
                new NFeXmlFields("NVE","prod", true, friendlyName: "Nomen de Val Aduan e Estat. (NVE)"),
                new NFeXmlFields("EXTIPI","prod", true, friendlyName: "EX_TIPI (EXTIPI)"),
                new NFeXmlFields("CFOP","prod", true, friendlyName: "Cód Fiscal de Oper (CFOP)"),
                new NFeXmlFields("uCom","prod", true, friendlyName: "Unidade Comercial (uCom)"),
                new NFeXmlFields("qCom","prod", true, friendlyName: "Quant Comercial (qCom)"),
                new NFeXmlFields("vUnCom","prod", true, friendlyName: "Val Unitário (vUnCom)"),
                new NFeXmlFields("vProd","prod", true, friendlyName: "Val Total Bruto (vProd)"),
                new NFeXmlFields("cEANTrib","prod", true, friendlyName: "cód EAN ou cód de barras (cEANTrib)"),
                new NFeXmlFields("uTrib","prod", true, friendlyName: "Unidade Tributável (uTrib)"),
                new NFeXmlFields("qTrib","prod", true, friendlyName: "Quant Tributável (qTrib)"),
                new NFeXmlFields("vUnTrib","prod", true, friendlyName: "Val Unitário de tribut (vUnTrib)"),
                new NFeXmlFields("vFrete","prod", true, friendlyName: "Val Tot do Frete (vFrete)"),
                new NFeXmlFields("vSeg","prod", true, friendlyName: "Val Tot do Seguro (vSeg)"),
                new NFeXmlFields("vDesc","prod", true, friendlyName: "Val do Desconto (vDesc)"),
                new NFeXmlFields("vOutro","prod", true, friendlyName: "Out despesas acessórias (vOutro)"),
                new NFeXmlFields("indTot","prod", true, friendlyName: "Indica val tot da NF-e (indTot)"),
                new NFeXmlFields("DI","prod", true, friendlyName: "Declar de Import (DI)"),
                new NFeXmlFields("detExport","prod", true, friendlyName: "Inf de export (detExport)"),
                new NFeXmlFields("xPed","prod", true, friendlyName: "Número do Pedido (xPed)"),
                new NFeXmlFields("nItemPed","prod", true, friendlyName: "Item do Pedido (nItemPed)"),
                new NFeXmlFields("nFCI","prod", true, friendlyName: "Número de controle (nFCI)"),
                new NFeXmlFields("veicProd","prod", true, friendlyName: "Det de Veículos (veicProd)"),
                new NFeXmlFields("med","prod", true, friendlyName: "Det de Medicamentos (med)"),
                new NFeXmlFields("arma","prod", true, friendlyName: "Armamento (arma)"),
                new NFeXmlFields("comb","prod", true, friendlyName: "Inf espec para combustíveis (comb)"),
                new NFeXmlFields("nRECOPI","prod", true, friendlyName: "Número do RECOPI (nRECOPI)"),
                new NFeXmlFields("CEST","prod", true, friendlyName: "Código CEST (CEST)"),
                new NFeXmlFields("nDI","DI", true, friendlyName: "Número do Doc de Import (nDI)"),
                new NFeXmlFields("dDI","DI", true, friendlyName: "Data de Registro (dDI)"),
                new NFeXmlFields("xLocDesemb","DI", true, friendlyName: "Local de desembaraço (xLocDesemb)"),
                new NFeXmlFields("UFDesemb","DI", true, friendlyName: "Sigla da UF (UFDesemb)"),
                new NFeXmlFields("dDesemb","DI", true, friendlyName: "Data do Desembaraço (dDesemb)"),
                new NFeXmlFields("tpViaTransp","DI", true, friendlyName: "Via de transporte (tpViaTransp)"),
                new NFeXmlFields("vAFRMM","DI", true, friendlyName: "Adicional ao Frete (vAFRMM)"),
                new NFeXmlFields("tpIntermedio","DI", true, friendlyName: "Forma de importação (tpIntermedio)"),
                new NFeXmlFields("CNPJ","DI", true, friendlyName: "CNPJ do adquirente (CNPJ)"),
                new NFeXmlFields("UFTerceiro","DI", true, friendlyName: "Sigla da UF (UFTerceiro)"),
                new NFeXmlFields("cExportador","DI", true, friendlyName: "Código do Exportador (cExportador)"),
                new NFeXmlFields("adi","DI", true, friendlyName: "Adições (adi)"),
                new NFeXmlFields("nAdicao","adi", true, friendlyName: "Numero da Adição (nAdicao)"),
                new NFeXmlFields("nSeqAdicC","adi", true, friendlyName: "Numero sequencial (nSeqAdicC)"),
                new NFeXmlFields("cFabricante","adi", true, friendlyName: "Código do fabricante (cFabricante)"),
                new NFeXmlFields("vDescDI","adi", true, friendlyName: "Valor do desconto (vDescDI)"),
                new NFeXmlFields("nDraw","adi", true, friendlyName: "Número do ato (nDraw)"),
                new NFeXmlFields("nDraw","detExport", true, friendlyName: "Número do ato concessório (nDraw)"),
                new NFeXmlFields("exportInd","detExport", true, friendlyName: "Exportação indireta (exportInd)"),
                new NFeXmlFields("nRE","exportInd", true, friendlyName: "Registro de Exportação (nRE)"),
                new NFeXmlFields("chNFe","exportInd", true, friendlyName: "NF-e recebida para exportação (chNFe)"),
                new NFeXmlFields("qExport","exportInd", true, friendlyName: "Quantidade do item (qExport)"),
                new NFeXmlFields("tpOp","veicProd", true, friendlyName: "Tipo da operação (tpOp)"),
                new NFeXmlFields("chassi","veicProd", true, friendlyName: "Chassi do veículo (chassi)"),
                new NFeXmlFields("cCor","veicProd", true, friendlyName: "Cor (cCor)"),
                new NFeXmlFields("xCor","veicProd", true, friendlyName: "Descrição da Cor (xCor)"),
                new NFeXmlFields("pot","veicProd", true, friendlyName: "Potência Motor (pot)"),
                new NFeXmlFields("cilin","veicProd", true, friendlyName: "Cilindradas (cilin)"),
                new NFeXmlFields("pesoL","veicProd", true, friendlyName: "Peso Líquido (pesoL)"),
                new NFeXmlFields("pesoB","veicProd", true, friendlyName: "Peso Bruto (pesoB)"),
                new NFeXmlFields("nSerie","veicProd", true, friendlyName: "Serial (série) (nSerie)"),
                new NFeXmlFields("tpComb","veicProd", true, friendlyName: "Tipo de combustível (tpComb)"),
                new NFeXmlFields("nMotor","veicProd", true, friendlyName: "Número de Motor (nMotor)"),
                new NFeXmlFields("CMT","veicProd", true, friendlyName: "Capacidade Máxima de Tração (CMT)"),
                new NFeXmlFields("dist","veicProd", true, friendlyName: "Distância entre eixos (dist)"),
                new NFeXmlFields("anoMod","veicProd", true, friendlyName: "Ano Modelo de Fabricação (anoMod)"),
                new NFeXmlFields("anoFab","veicProd", true, friendlyName: "Ano de Fabricação (anoFab)"),
                new NFeXmlFields("tpPint","veicProd", true, friendlyName: "Tipo de Pintura (tpPint)"),
                new NFeXmlFields("tpVeic","veicProd", true, friendlyName: "Tipo de Veículo (tpVeic)"),
                new NFeXmlFields("espVeic","veicProd", true, friendlyName: "Espécie de Veículo (espVeic)"),
                new NFeXmlFields("VIN","veicProd", true, friendlyName: "Condição do VIN (VIN)"),
                new NFeXmlFields("condVeic","veicProd", true, friendlyName: "Condição do Veículo (condVeic)"),
                new NFeXmlFields("cMod","veicProd", true, friendlyName: "Código Marca Modelo (cMod)"),
                new NFeXmlFields("cCorDENATRAN","veicProd", true, friendlyName: "Código da Cor (cCorDENATRAN)"),
                new NFeXmlFields("lota","veicProd", true, friendlyName: "Capac. máxima de lotação (lota)"),
                new NFeXmlFields("tpRest","veicProd", true, friendlyName: "Restrição (tpRest)"),
                new NFeXmlFields("nLote","med", true, friendlyName: "Número do Lote de medicamentos (nLote)"),
                new NFeXmlFields("qLote","med", true, friendlyName: "Quantidade de produto (qLote)"),
                new NFeXmlFields("dFab","med", true, friendlyName: "Data de fabricação (dFab)"),
                new NFeXmlFields("dVal","med", true, friendlyName: "Data de validade (dVal)"),
                new NFeXmlFields("vPMC","med", true, friendlyName: "Preço máximo (vPMC)"),
                new NFeXmlFields("tpArma","arma", true, friendlyName: "Tipo de arma de fogo (tpArma)"),
                new NFeXmlFields("nSerie","arma", true, friendlyName: "Número de série da arma (nSerie)"),
                new NFeXmlFields("nCano","arma", true, friendlyName: "Número de série do cano (nCano)"),
                new NFeXmlFields("descr","arma", true, friendlyName: "Descrição completa da arma (descr)"),
                new NFeXmlFields("cProdANP","comb", true, friendlyName: "Código de produto (cProdANP)"),
                new NFeXmlFields("pMixGN","comb", true, friendlyName: "Percentual de Gás Natural (pMixGN)"),
                new NFeXmlFields("CODIF","comb", true, friendlyName: "Código de autorização (CODIF)"),
                new NFeXmlFields("qTemp","comb", true, friendlyName: "Quantidade de combustível (qTemp)"),
                new NFeXmlFields("UFCons","comb", true, friendlyName: "Sigla da UF (UFCons)"),
                new NFeXmlFields("CIDE","comb", true, friendlyName: "Informações da CIDE (CIDE)"),
                new NFeXmlFields("qBCProd","CIDE", true, friendlyName: "BC da CIDE (qBCProd)"),
                new NFeXmlFields("vAliqProd","CIDE", true, friendlyName: "Valor da alíquota da CIDE (vAliqProd)"),
                new NFeXmlFields("vCIDE","CIDE", true, friendlyName: "Valor da CIDE (vCIDE)"),
                new NFeXmlFields("vTotTrib","imposto", true, friendlyName: "Val. aprox. total de trib. (vTotTrib)"),
                new NFeXmlFields("ICMS","imposto", true, friendlyName: "ICMS da Operação (ICMS)"),
                new NFeXmlFields("IPI","imposto", true, friendlyName: "Grupo IPI (IPI)"),
                new NFeXmlFields("II","imposto", true, friendlyName: "Imposto de Importação (II)"),
                new NFeXmlFields("PIS","imposto", true, friendlyName: "PIS (PIS)"),
                new NFeXmlFields("COFINS","imposto", true, friendlyName: "COFINS (COFINS)"),
                new NFeXmlFields("COFINSST","imposto", true, friendlyName: "COFINS não tributado (COFINSST)"),
                new NFeXmlFields("ISSQN","imposto", true, friendlyName: "ISSQN (ISSQN)"),
                new NFeXmlFields("ICMSUFDest","imposto", true, friendlyName: "ICMS p/ UF de dest (ICMSUFDest)"),
                new NFeXmlFields("orig","ICMS", true, friendlyName: "Or da mercadoria (orig)"),
                new NFeXmlFields("CST","ICMS", true, friendlyName: "Tributação do ICMS (CST)"),
                new NFeXmlFields("modBC","ICMS", true, friendlyName: "Mod de determinação (modBC)"),
                new NFeXmlFields("vBC","ICMS", true, friendlyName: "Valor da BC (vBC)"),
                new NFeXmlFields("pICMS","ICMS", true, friendlyName: "Alíquota do imposto (pICMS)"),
                new NFeXmlFields("vICMS","ICMS", true, friendlyName: "Valor do ICMS (vICMS)"),
                new NFeXmlFields("modBCST","ICMS", true, friendlyName: "Mod de determinação (modBCST)"),
                new NFeXmlFields("pMVAST","ICMS", true, friendlyName: "Percentual da margem (pMVAST)"),
                new NFeXmlFields("pRedBCST","ICMS", true, friendlyName: "Percentual da Redução (pRedBCST)"),
                new NFeXmlFields("vBCST","ICMS", true, friendlyName: "BC do ICMS ST (vBCST)"),
                new NFeXmlFields("pICMSST","ICMS", true, friendlyName: "Alíq do imposto ICMS ST (pICMSST)"),
                new NFeXmlFields("vICMSST","ICMS", true, friendlyName: "Valor do ICMS ST (vICMSST)"),
                new NFeXmlFields("pRedBC","ICMS", true, friendlyName: "Percentual da Redução (pRedBC)"),
                new NFeXmlFields("vICMSOp","ICMS", true, friendlyName: "ICMS da Operação (vICMSOp)"),
                new NFeXmlFields("pDif","ICMS", true, friendlyName: "Percentual do diferimento (pDif)"),
                new NFeXmlFields("vICMSDif","ICMS", true, friendlyName: "ICMS diferido (vICMSDif)"),
                new NFeXmlFields("pBCOp","ICMS", true, friendlyName: "Percent da BC operação (pBCOp)"),
                new NFeXmlFields("UFST","ICMS", true, friendlyName: "UF devido o ICMS ST (UFST)"),
                new NFeXmlFields("vBCSTRet","ICMS", true, friendlyName: "ICMS ST retido na UF remet (vBCSTRet)"),
                new NFeXmlFields("vICMSSTRet","ICMS", true, friendlyName: "ICMS ST retido na UF (vICMSSTRet)"),
                new NFeXmlFields("vBCSTDest","ICMS", true, friendlyName: "do ICMS ST da UF dest (vBCSTDest)"),
                new NFeXmlFields("vICMSSTDest","ICMS", true, friendlyName: "ICMS ST da UF destino (vICMSSTDest)"),
                new NFeXmlFields("CSOSN","ICMS", true, friendlyName: "Código de Situação (CSOSN)"),
                new NFeXmlFields("pCredSN","ICMS", true, friendlyName: "Alíquota aplicável (pCredSN)"),
                new NFeXmlFields("vCredICMSSN","ICMS", true, friendlyName: "Valor crédito do ICMS (vCredICMSSN)"),
                new NFeXmlFields("vBCFCP","ICMS", true, friendlyName: "Valor da BC do FCP (vBCFCP)"),
                new NFeXmlFields("pFCP","ICMS", true, friendlyName: "Percentual do FCP (pFCP)"),
                new NFeXmlFields("vFCP","ICMS", true, friendlyName: "Valor do ICMS relativo ao FCP (vFCP)"),
                new NFeXmlFields("vBCFCPST","ICMS", true, friendlyName: "Valor da BC FCP ret. por ST (vBCFCPST)"),
                new NFeXmlFields("pFCPST","ICMS", true, friendlyName: "Percentual do FCP ret. por ST (pFCPST)"),
                new NFeXmlFields("vFCPST","ICMS", true, friendlyName: "Valor do FCP ret. por ST (vFCPST)"),
                new NFeXmlFields("clEnq","IPI", true, friendlyName: "Classe de enquadramento (clEnq)"),
                new NFeXmlFields("CNPJProd","IPI", true, friendlyName: "CNPJ do produtor (CNPJProd)"),
                new NFeXmlFields("cSelo","IPI", true, friendlyName: "Código do selo (cSelo)"),
                new NFeXmlFields("qSelo","IPI", true, friendlyName: "Quantidade de selo (qSelo)"),
                new NFeXmlFields("cEnq","IPI", true, friendlyName: "Código de Enquadramento (cEnq)"),
                new NFeXmlFields("IPITrib","IPI", true, friendlyName: "CST 00, 49, 50 e 99 (IPITrib)"),
                new NFeXmlFields("IPINT","IPI", true, friendlyName: "CST 01,02,03,04,51,52,53,54 e 55 (IPINT)"),
                new NFeXmlFields("CST","IPITrib", true, friendlyName: "Código da situação (CST)"),
                new NFeXmlFields("vBC","IPITrib", true, friendlyName: "Valor da BC (vBC)"),
                new NFeXmlFields("pIPI","IPITrib", true, friendlyName: "Alíquota do IPI (pIPI)"),
                new NFeXmlFields("qUnid","IPITrib", true, friendlyName: "Quantidade total (qUnid)"),
                new NFeXmlFields("vUnid","IPITrib", true, friendlyName: "Valor por Unidade (vUnid)"),
                new NFeXmlFields("vIPI","IPITrib", true, friendlyName: "Valor do IPI (vIPI)"),
                new NFeXmlFields("CST","IPINT", true, friendlyName: "Código da situação (CST)"),
                new NFeXmlFields("vBC","IPINT", true, friendlyName: "Valor da BC (vBC)"),
                new NFeXmlFields("pIPI","IPINT", true, friendlyName: "Alíquota do IPI (pIPI)"),
                new NFeXmlFields("vBC","II", true, friendlyName: "Valor BC do Imp de Import (vBC)"),
                new NFeXmlFields("vDespAdu","II", true, friendlyName: "Valor despesas aduaneiras (vDespAdu)"),
                new NFeXmlFields("vII","II", true, friendlyName: "Valor Imp de Import (vII)"),
                new NFeXmlFields("vIOF","II", true, friendlyName: "Val Imp sobre Oper Financeiras (vIOF)"),
                new NFeXmlFields("PISAliq","PIS", true, friendlyName: "PIS tributado pela alíquot (PISAliq)"),
                new NFeXmlFields("PISQtde","PIS", true, friendlyName: "PIS tributado por Qtde (PISQtde)"),
                new NFeXmlFields("PISNT","PIS", true, friendlyName: "PIS não tributado (PISNT)"),
                new NFeXmlFields("PISOutr","PIS", true, friendlyName: "PIS Outras Operações (PISOutr)"),
                new NFeXmlFields("PISST","PIS", true, friendlyName: "PIS Substituição Tributária (PISST)"),
                new NFeXmlFields("CST","PISAliq", true, friendlyName: "Código de Situação (CST)"),
                new NFeXmlFields("vBC","PISAliq", true, friendlyName: "Base de Cálculo (vBC)"),
                new NFeXmlFields("pPIS","PISAliq", true, friendlyName: "Alíquota do PIS 'porcent' (pPIS)"),
                new NFeXmlFields("vPIS","PISAliq", true, friendlyName: "Alíquota do PIS 'em reais' (vPIS)"),
                new NFeXmlFields("CST","PISQtde", true, friendlyName: "Situação Tributária (CST)"),
                new NFeXmlFields("qBCProd","PISQtde", true, friendlyName: "Quantidade Vendida (qBCProd)"),
                new NFeXmlFields("vAliqProd","PISQtde", true, friendlyName: "Alíquota do PIS 'em reais' (vAliqProd)"),
                new NFeXmlFields("vPIS","PISQtde", true, friendlyName: "Valor do PIS (vPIS)"),
                new NFeXmlFields("CST","PISNT", true, friendlyName: "Situação Tributária (CST)"),
                new NFeXmlFields("CST","PISOutr", true, friendlyName: "Situação Tributária (CST)"),
                new NFeXmlFields("vBC","PISOutr", true, friendlyName: "Base de Cálculo do PIS (vBC)"),
                new NFeXmlFields("pPIS","PISOutr", true, friendlyName: "Alíquota do PIS (pPIS)"),
                new NFeXmlFields("vPIS","PISOutr", true, friendlyName: "Valor do PIS (vPIS)"),
                new NFeXmlFields("vBC","PISST", true, friendlyName: "Base de Cálculo (vBC)"),
                new NFeXmlFields("pPIS","PISST", true, friendlyName: "Alíquota do PIS 'em percent' (pPIS)"),
                new NFeXmlFields("qBCProd","PISST", true, friendlyName: "Quant Vendida (qBCProd)"),
                new NFeXmlFields("vAliqProd","PISST", true, friendlyName: "Alíquota do PIS 'em reais' (vAliqProd)"),
                new NFeXmlFields("vPIS","PISST", true, friendlyName: "Valor do PIS (vPIS)"),
                new NFeXmlFields("COFINSAliq","COFINS", true, friendlyName: "COFINS trib pela alíquot (COFINSAliq)"),
                new NFeXmlFields("COFINSQtde","COFINS", true, friendlyName: "COFINS trib por Qtde (COFINSQtde)"),
                new NFeXmlFields("COFINSNT","COFINS", true, friendlyName: "COFINS não tributado (COFINSNT)"),
                new NFeXmlFields("COFINSOutr","COFINS", true, friendlyName: "COFINS Outras Operações (COFINSOutr)"),
                new NFeXmlFields("CST","COFINSAliq", true, friendlyName: "Situação Tributária (CST)"),
                new NFeXmlFields("vBC","COFINSAliq", true, friendlyName: "Base de Cálcul (vBC)"),
                new NFeXmlFields("pCOFINS","COFINSAliq", true, friendlyName: "Alíquota da COFINS (pCOFINS)"),
                new NFeXmlFields("vCOFINS","COFINSAliq", true, friendlyName: "Valor da COFINS (vCOFINS)"),
                new NFeXmlFields("CST","COFINSQtde", true, friendlyName: "Situação Tributária (CST)"),
                new NFeXmlFields("qBCProd","COFINSQtde", true, friendlyName: "Quantidade Vendida (qBCProd)"),
                new NFeXmlFields("vAliqProd","COFINSQtde", true, friendlyName: "Alíquota da COFINS '$' (vAliqProd)"),
                new NFeXmlFields("vCOFINS","COFINSQtde", true, friendlyName: "Valor da COFINS (vCOFINS)"),
                new NFeXmlFields("CST","COFINSNT", true, friendlyName: "Situação Tributária (CST)"),
                new NFeXmlFields("CST","COFINSOutr", true, friendlyName: "Situação Tributária (CST)"),
                new NFeXmlFields("vCOFINS","COFINSOutr", true, friendlyName: "Valor da COFINS (vCOFINS)"),
                new NFeXmlFields("vBC","COFINSOutr", true, friendlyName: "Base de Cálcul (vBC)"),
                new NFeXmlFields("pCOFINS","COFINSOutr", true, friendlyName: "Alíquota da COFINS (pCOFINS)"),
                new NFeXmlFields("qBCProd","COFINSOutr", true, friendlyName: "Quantidade Vendida (qBCProd)"),
                new NFeXmlFields("vAliqProd","COFINSOutr", true, friendlyName: "Alíquota da COFINS '$' (vAliqProd)"),
                new NFeXmlFields("vBCUFDest","ICMSUFDest", true, friendlyName: "Val BC ICMS na UF Dest (vBCUFDest)"),
                new NFeXmlFields("pFCPUFDest","ICMSUFDest", true, friendlyName: "Percent ICMS FCP na UF Dest (pFCPUFDest)"),
                new NFeXmlFields("pICMSUFDest","ICMSUFDest", true, friendlyName: "Alíq Interna UF Dest (pICMSUFDest)"),
                new NFeXmlFields("pICMSInter","ICMSUFDest", true, friendlyName: "Alíq Interes das UFs (pICMSInter)"),
                new NFeXmlFields("pICMSInterPart","ICMSUFDest", true, friendlyName: "Percent Provis de Part (pICMSInterPart)"),
                new NFeXmlFields("vFCPUFDest","ICMSUFDest", true, friendlyName: "Val do ICMS FCP (vFCPUFDest)"),
                new NFeXmlFields("vICMSUFDest","ICMSUFDest", true, friendlyName: "Val ICMS InterestUF Dest (vICMSUFDest)"),
                new NFeXmlFields("vICMSUFRemet","ICMSUFDest", true, friendlyName: "Val ICMS Interest UF Remet (vICMSUFRemet)"),
                new NFeXmlFields("vBC","COFINSST", true, friendlyName: "Base de Cálculo (vBC)"),
                new NFeXmlFields("pCOFINS","COFINSST", true, friendlyName: "Alíquota da COFINS (pCOFINS)"),
                new NFeXmlFields("qBCProd","COFINSST", true, friendlyName: "Quantidade Vendida (qBCProd)"),
                new NFeXmlFields("vAliqProd","COFINSST", true, friendlyName: "Alíquota da COFINS (vAliqProd)"),
                new NFeXmlFields("vCOFINS","COFINSST", true, friendlyName: "Valor da COFINS (vCOFINS)"),
                new NFeXmlFields("vBC","ISSQN", true, friendlyName: "Base de Cálculo (vBC)"),
                new NFeXmlFields("vAliq","ISSQN", true, friendlyName: "Alíquota do ISSQN (vAliq)"),
                new NFeXmlFields("vISSQN","ISSQN", true, friendlyName: "Valor do ISSQN (vISSQN)"),
                new NFeXmlFields("cMunFG","ISSQN", true, friendlyName: "Código do município (cMunFG)"),
                new NFeXmlFields("cListServ","ISSQN", true, friendlyName: "Item da Lista (cListServ)"),
                new NFeXmlFields("vDeducao","ISSQN", true, friendlyName: "Valor dedução (vDeducao)"),
                new NFeXmlFields("vOutro","ISSQN", true, friendlyName: "outras retenções (vOutro)"),
                new NFeXmlFields("vDescIncond","ISSQN", true, friendlyName: "desconto incondicionado (vDescIncond)"),
                new NFeXmlFields("vDescCond","ISSQN", true, friendlyName: "desconto condicionado (vDescCond)"),
                new NFeXmlFields("vISSRet","ISSQN", true, friendlyName: "retenção ISS (vISSRet)"),
                new NFeXmlFields("indISS","ISSQN", true, friendlyName: "Indicador da exigibilidade (indISS)"),
                new NFeXmlFields("cServico","ISSQN", true, friendlyName: "Cód do serviço prestado (cServico)"),
                new NFeXmlFields("cMun","ISSQN", true, friendlyName: "Código do Município (cMun)"),
                new NFeXmlFields("cPais","ISSQN", true, friendlyName: "Código do País (cPais)"),
                new NFeXmlFields("nProcesso","ISSQN", true, friendlyName: "Núm do processo judicial (nProcesso)"),
                new NFeXmlFields("indIncentivo","ISSQN", true, friendlyName: "Indicador de incentivo (indIncentivo)"),
                new NFeXmlFields("pDevol","impostoDevol", true, friendlyName: "Percent da merc devolv (pDevol)"),
                new NFeXmlFields("IPI","impostoDevol", true, friendlyName: "Inf do IPI devolvid (IPI)"),
                new NFeXmlFields("vIPIDevol","IPI", true, friendlyName: "IPI devolvido (vIPIDevol)"),
                new NFeXmlFields("ICMSTot","total", false, friendlyName: "Tot. refer. ao ICMS (ICMSTot)"),
                new NFeXmlFields("ISSQNtot","total", false, friendlyName: "Grupo Tot. ref. ao ISSQN (ISSQNtot)"),
                new NFeXmlFields("retTrib","total", false, friendlyName: "Grupo Reten. de Trib. (retTrib)"),
                new NFeXmlFields("vBC","ICMSTot", false, friendlyName: "Base Cálc. do ICMS (vBC)"),
                new NFeXmlFields("vICMS","ICMSTot", false, friendlyName: "Val. Tot. do ICMS (vICMS)"),
                new NFeXmlFields("vICMSDeson","ICMSTot", false, friendlyName: "Val. Tot. do ICMS deson. (vICMSDeson)"),
                new NFeXmlFields("motDesICMS","ICMSTot", false, friendlyName: "Motivo deson ICMS (motDesICMS)"),
                new NFeXmlFields("vBCST","ICMSTot", false, friendlyName: "Base Cálc. do ICMS ST (vBCST)"),
                new NFeXmlFields("vST","ICMSTot", false, friendlyName: "Val. Tot. do ICMS ST (vST)"),
                new NFeXmlFields("vProd","ICMSTot", false, friendlyName: "Val. Tot. dos prod. e serv. (vProd)"),
                new NFeXmlFields("vFrete","ICMSTot", false, friendlyName: "Val. Tot. do Frete (vFrete)"),
                new NFeXmlFields("vSeg","ICMSTot", false, friendlyName: "Val. Tot. do Seg. (vSeg)"),
                new NFeXmlFields("vDesc","ICMSTot", false, friendlyName: "Val. Tot. do Desc. (vDesc)"),
                new NFeXmlFields("vII","ICMSTot", false, friendlyName: "Val. Tot. do II (vII)"),
                new NFeXmlFields("vIPI","ICMSTot", false, friendlyName: "Val. Tot. do IPI (vIPI)"),
                new NFeXmlFields("vPIS","ICMSTot", false, friendlyName: "Val. do PIS (vPIS)"),
                new NFeXmlFields("vCOFINS","ICMSTot", false, friendlyName: "Val. da COFINS (vCOFINS)"),
                new NFeXmlFields("vOutro","ICMSTot", false, friendlyName: "Out. Desp. acessór. (vOutro)"),
                new NFeXmlFields("vNF","ICMSTot", false, friendlyName: "Val. Tot. da NF-e (vNF)"),
                new NFeXmlFields("vTotTrib","ICMSTot", false, friendlyName: "Val. aproxi. tot. de trib. (vTotTrib)"),
                new NFeXmlFields("vFCPUFDest","ICMSTot", false, friendlyName: "Val. Tot. ICMS FCP (vFCPUFDest)"),
                new NFeXmlFields("vICMSUFDest","ICMSTot", false, friendlyName: "Val. Tot. ICMS Inter. UF Dest. (vICMSUFDest)"),
                new NFeXmlFields("vICMSUFRemet","ICMSTot", false, friendlyName: "Val. Tot. ICMS Inter. UF Rem. (vICMSUFRemet)"),
                new NFeXmlFields("vFCP","ICMSTot", false, friendlyName: "Valor Total do FCP (vFCP)"),
                new NFeXmlFields("vFCPST","ICMSTot", false, friendlyName: "Valor Total do FCP ret. por ST (vFCPST)"),
                new NFeXmlFields("vFCPSTRet","ICMSTot", false, friendlyName: "Valor Total do FCP ret. ant. por ST (vFCPSTRet)"),
                new NFeXmlFields("vServ","ISSQNtot", false, friendlyName: "Val. tot. dos Serv. (vServ)"),
                new NFeXmlFields("vBC","ISSQNtot", false, friendlyName: "Val. tot. Base de Cálc. (vBC)"),
                new NFeXmlFields("vISS","ISSQNtot", false, friendlyName: "Val. tot. do ISS (vISS)"),
                new NFeXmlFields("vPIS","ISSQNtot", false, friendlyName: "Val. tot. do PIS serv. (vPIS)"),
                new NFeXmlFields("vCOFINS","ISSQNtot", false, friendlyName: "Val. tot. da COFINS serv. (vCOFINS)"),
                new NFeXmlFields("dCompet","ISSQNtot", false, friendlyName: "Data da prest. do serv. (dCompet)"),
                new NFeXmlFields("vDeducao","ISSQNtot", false, friendlyName: "Val. tot. dedu./redu. (vDeducao)"),
                new NFeXmlFields("vOutro","ISSQNtot", false, friendlyName: "Val. tot. outr. reten. (vOutro)"),
                new NFeXmlFields("vDescIncond","ISSQNtot", false, friendlyName: "Val. tot. desc. incond. (vDescIncond)"),
                new NFeXmlFields("vDescCond","ISSQNtot", false, friendlyName: "Val. tot. desc. cond. (vDescCond)"),
                new NFeXmlFields("vISSRet","ISSQNtot", false, friendlyName: "Val. tot. reten. ISS (vISSRet)"),
                new NFeXmlFields("cRegTrib","ISSQNtot", false, friendlyName: "Cód. do Reg. Espe. (cRegTrib)"),
                new NFeXmlFields("vRetPIS","retTrib", false, friendlyName: "Val. Ret. PIS (vRetPIS)"),
                new NFeXmlFields("vRetCOFINS","retTrib", false, friendlyName: "Val. Ret. COFINS (vRetCOFINS)"),
                new NFeXmlFields("vRetCSLL","retTrib", false, friendlyName: "Val. Ret. CSLL (vRetCSLL)"),
                new NFeXmlFields("vBCIRRF","retTrib", false, friendlyName: "Base de Cálc. IRRF (vBCIRRF)"),
                new NFeXmlFields("vIRRF","retTrib", false, friendlyName: "Val. Ret. IRRF (vIRRF)"),
                new NFeXmlFields("vBCRetPrev","retTrib", false, friendlyName: "Base Cálc. Reten. Prev. Soc. (vBCRetPrev)"),
                new NFeXmlFields("vRetPrev","retTrib", false, friendlyName: "Val. Reten. da Prev. Soc. (vRetPrev)"),
                new NFeXmlFields("modFrete","transp", false, friendlyName: "Modalidade do frete (modFrete)"),
                new NFeXmlFields("retTransp","transp", false, friendlyName: "Grupo Reten. ICMS transpo. (retTransp)"),
                new NFeXmlFields("vagao","transp", false, friendlyName: "Ident. do vagão (vagao)"),
                new NFeXmlFields("balsa","transp", false, friendlyName: "Ident. da balsa (balsa)"),
                new NFeXmlFields("vol","transp", false, friendlyName: "Grupo Volumes (vol)"),
                new NFeXmlFields("veicTransp","transp", false, friendlyName: "Grupo Veíc. Transp. (veicTransp)"),
                new NFeXmlFields("reboque","transp", false, friendlyName: "Grupo Reboque (reboque)"),
                new NFeXmlFields("transporta","transp", false, friendlyName: "Grupo Transp. (transporta)"),
                new NFeXmlFields("CNPJ","transporta", false, friendlyName: "CNPJ do Transp. (CNPJ)"),
                new NFeXmlFields("CPF","transporta", false, friendlyName: "CPF do Transp. (CPF)"),
                new NFeXmlFields("CNPJCPF","transporta", false, friendlyName: "CNPJ/CPF do Transp. (CNPJCPF)"),
                new NFeXmlFields("xNome","transporta", false, friendlyName: "Razão Soc./nome (xNome)"),
                new NFeXmlFields("IE","transporta", false, friendlyName: "Inscr. Estad. Transp. (IE)"),
                new NFeXmlFields("xEnder","transporta", false, friendlyName: "Ender. Compl. (xEnder)"),
                new NFeXmlFields("xMun","transporta", false, friendlyName: "Nome munic. (xMun)"),
                new NFeXmlFields("UF","transporta", false, friendlyName: "Sigla UF (UF)"),
                new NFeXmlFields("vServ","retTransp", false, friendlyName: "Val. do Serv. (vServ)"),
                new NFeXmlFields("vBCRet","retTransp", false, friendlyName: "BC da Reten. ICMS (vBCRet)"),
                new NFeXmlFields("pICMSRet","retTransp", false, friendlyName: "Alíq. Reten. (pICMSRet)"),
                new NFeXmlFields("vICMSRet","retTransp", false, friendlyName: "Val. do ICMS Ret. (vICMSRet)"),
                new NFeXmlFields("CFOP","retTransp", false, friendlyName: "CFOP (CFOP)"),
                new NFeXmlFields("cMunFG","retTransp", false, friendlyName: "Cód. munic. fato gerador (cMunFG)"),
                new NFeXmlFields("placa","veicTransp", false, friendlyName: "Placa do Veículo (placa)"),
                new NFeXmlFields("UF","veicTransp", false, friendlyName: "Sigla da UF (UF)"),
                new NFeXmlFields("RNTC","veicTransp", false, friendlyName: "Reg. Nacio. de Transp. de Carga (RNTC)"),
                new NFeXmlFields("placa","reboque", false, friendlyName: "Placa do Veículo (placa)"),
                new NFeXmlFields("UF","reboque", false, friendlyName: "Sigla da UF (UF)"),
                new NFeXmlFields("RNTC","reboque", false, friendlyName: "Reg. Nacio. de Transp. de Carga (RNTC)"),
                new NFeXmlFields("qVol","vol", false, friendlyName: "Quant. de vol. transp. (qVol)"),
                new NFeXmlFields("esp","vol", false, friendlyName: "Espécie dos vol. transpo. (esp)"),
                new NFeXmlFields("marca","vol", false, friendlyName: "Marca dos vol. transp. (marca)"),
                new NFeXmlFields("nVol","vol", false, friendlyName: "Num.dos vol. transp. (nVol)"),
                new NFeXmlFields("pesoL","vol", false, friendlyName: "Peso Líquido (em kg) (pesoL)"),
                new NFeXmlFields("pesoB","vol", false, friendlyName: "Peso Bruto (em kg) (pesoB)"),
                new NFeXmlFields("lacres","vol", false, friendlyName: "Grupo Lacres (lacres)"),
                new NFeXmlFields("nLacre","lacres", false, friendlyName: "Núm. dos Lacres (nLacre)"),
                new NFeXmlFields("fat","cobr", false, friendlyName: "Grupo Fatura (fat)"),
                new NFeXmlFields("nFat","fat", false, friendlyName: "Número da Fatura (nFat)"),
                new NFeXmlFields("vOrig","fat", false, friendlyName: "Val. Origi. da Fatura (vOrig)"),
                new NFeXmlFields("vDesc","fat", false, friendlyName: "Val. do desconto (vDesc)"),
                new NFeXmlFields("vLiq","fat", false, friendlyName: "Val. Líquido da Fatura (vLiq)"),
                new NFeXmlFields("UFSaidaPais","exporta", false, friendlyName: "Sigla UF Embarque (UFSaidaPais)"),
                new NFeXmlFields("xLocExporta","exporta", false, friendlyName: "Descr. Local Embarque (xLocExporta)"),
                new NFeXmlFields("xLocDespacho","exporta", false, friendlyName: "Descr. local despacho (xLocDespacho)"),
                new NFeXmlFields("compra","exporta", false, friendlyName: "Grupo Compra (compra)"),
                new NFeXmlFields("cana","exporta", false, friendlyName: "Grupo Cana (cana)"),
                new NFeXmlFields("xNEmp","compra", false, friendlyName: "Nota de Empenho (xNEmp)"),
                new NFeXmlFields("xPed","compra", false, friendlyName: "Pedido (xPed)"),
                new NFeXmlFields("xCont","compra", false, friendlyName: "Contrato (xCont)"),
                new NFeXmlFields("safra","cana", false, friendlyName: "Identif. da safra (safra)"),
                new NFeXmlFields("ref","cana", false, friendlyName: "Mês/ano de refer. (ref)"),
                new NFeXmlFields("forDia","cana", false, friendlyName: "Fornecim. diário cana (forDia)"),
                new NFeXmlFields("qTotMes","cana", false, friendlyName: "Quant. Tot. do Mês (qTotMes)"),
                new NFeXmlFields("qTotAnt","cana", false, friendlyName: "Quant. Tot Anterior (qTotAnt)"),
                new NFeXmlFields("qTotGer","cana", false, friendlyName: "Quant. Tot Geral (qTotGer)"),
                new NFeXmlFields("deduc","cana", false, friendlyName: "Grupo Deduções (deduc)"),
                new NFeXmlFields("vFor","cana", false, friendlyName: "Val. dos Fornecime. (vFor)"),
                new NFeXmlFields("vTotDed","cana", false, friendlyName: "Val. Tot. da Dedução (vTotDed)"),
                new NFeXmlFields("vLiqFor","cana", false, friendlyName: "Val. Líq. Fornecim. (vLiqFor)"),
                new NFeXmlFields("dia","forDia", false, friendlyName: "Dia (dia)"),
                new NFeXmlFields("qtde","forDia", false, friendlyName: "Quantidade (qtde)"),
                new NFeXmlFields("xDed","deduc", false, friendlyName: "Descr. da Dedução (xDed)"),
                new NFeXmlFields("vDed","deduc", false, friendlyName: "Val. da Dedução (vDed)"),
                new NFeXmlFields("infCpl","infAdic", false, friendlyName: "Inf Complementares (infCpl)"),
                new NFeXmlFields("infAdFisco","infAdic", false, friendlyName: "Inf Adic Interesse do Fisco(infAdFisco)"),
                new NFeXmlFields("infProt","protNFe", false, friendlyName: "Informações do Protocolo (infProt)"),
                new NFeXmlFields("nProt","infProt", false, friendlyName: "Número do Protocolo da NF-e (nProt)"),
                new NFeXmlFields("xMotivo","infProt", false, friendlyName: "Descrição do status (xMotivo)"),
                new NFeXmlFields("cStat","infProt", false, friendlyName: "Código do status da resposta (cStat)"),
            };
        }
    }
}
