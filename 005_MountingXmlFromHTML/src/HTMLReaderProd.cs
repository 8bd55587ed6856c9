/*
 * Reads one product's detail and tax fields from a DANFE page already parsed into a CsQuery
 * document and exposes each field as a string or bool property. Most getters build a CSS selector,
 * pass it to QueryProductImposto and cache the returned text in a private field, so each page cell
 * is queried only on its first read unless a setter puts null back. QueryProductImposto removes
 * the "#Prod > fieldset" prefix and places the rest of the selector under the product's own table,
 * which it picks from prodIndx. Flag properties such as NotExistRastro, NotExistProdIndust and
 * ExistDetMed test a legend's text, and other getters use them to shift a fieldset index. HTMLProd
 * must be assigned before the first lazy read, and replacing it later does not refresh values that
 * are already cached.
 */
using CsQuery;

namespace MountingXmlFromHTML
{
    /// <summary>
    /// Classe responsável por ler o DANFE html e retornar os produtos em tags.
    /// </summary>
    public class HTMLReaderProd
    {
        /// <summary>
        /// The parsed page that every lazy getter queries through QueryProductImposto. It stays
        /// null until HTMLProd is assigned. Indexing a null CQ inside QueryProductImposto throws
        /// NullReferenceException, so any lazy property read before assignment fails.
        /// </summary>
        private CQ htmlProd;



        #region Properties Campos privados

        /// <summary>
        /// In these nullable flags, null means the legend has not been checked yet. Once a getter
        /// stores true or false, HasValue stays true and the page is not tested again for that
        /// flag.
        /// </summary>
        bool? _existDetMed = null;
        /// <summary>
        /// For the string caches, null means "not read yet". QueryProductImposto returns either
        /// page text or string.Empty and never null, so after the first read each field holds text
        /// or "" and the query does not run again. Assigning null through a setter makes the next
        /// read query the page again.
        /// </summary>
        string _numLoteProd = null,
        _qtdProdLot = null,
        _dataFabOuProducao = null,
        _dataValidade = null,
        _codAgrega = null;

        /// <summary>
        /// Most of these flags are cached once, like _existDetMed. _icmsPIcmsSTLabel and
        /// _icmsVbcIcmsRet are the exception: their getters overwrite them on every read, so those
        /// two always reflect a fresh query.
        /// </summary>
        bool? _existDetComb = null,
         _notExistRastro = null,
         _icmsPIcmsSTLabel = null,
         _icmsVbcIcmsRet = null,
         _notExistProdIndust = null;

        /// IPI
        string _ipiCodEnq = null, _ipiClassEnq = null,
         _ipiCodSelo = null, _ipiCnpjProd,
         _ipiQtdSelo = null, _ipiCST,
         _ipiQtdUnidPadr, _ipiValPorUnid,
         _ipiValIpi, _ipiValBc, _ipiAliq;

        /// Imposto de importação
        bool? _existsImportacao = null;

        /// OUTROS INFO

        string _indEscalaRelevante = null,
         _cnpjFabrMercadoria = null,
         _codBenefUF = null;

        /// DOCUMENTO de importação

        bool? _existDocumentoImportacao = null;

        #endregion

        #region  Dados Gerais

        /// <summary>
        /// Only records which product on the page this reader targets. prodIndx 0 maps to the third
        /// child table and each later product is two children further on, as worked out in
        /// QueryProductImposto. No page is attached here.
        /// </summary>
        public HTMLReaderProd(int ProdIndx)
        {
            this.prodIndx = ProdIndx;
        }

        /// <summary>
        /// Setting a new document does not clear any cached field, so values already read still
        /// come from the previous page. A new instance is needed to read another page with nothing
        /// carried over.
        /// </summary>
        internal CQ HTMLProd { get => htmlProd; set => htmlProd = value; }
        /// <summary>
        /// Zero-based product position used by every query. Changing it after some reads leaves
        /// cached values alone, so only fields not yet read follow the new index.
        /// </summary>
        public int prodIndx { get; set; }

        /// COFINS /////

        public string PisCST { get; set; }
        /// <summary>
        /// These plain auto-properties, like PisCST, are not read from the page by any getter in
        /// this class. They return null until something assigns them.
        /// </summary>
        public string CofinsCST { get; set; }
        public string BaseCalcISSQN { get; set; }
        public string AliquotaISSQN { get; set; }
        public string ValorISSQN { get; set; }
        public string MunincipioISSQN { get; set; }
        public string ClientServ { get; set; }
        public string IssISSQN { get; set; }

        /// <summary>
        /// The ISSQN code fields are also plain storage with no page lookup, so they carry whatever
        /// a caller sets.
        /// </summary>
        public string CodServISSQN { get; set; }
        public string CodMunISSQN { get; set; }
        public string CodPaisISSQN { get; set; }
        public string IndISSQN { get; set; }


        /// Hospitalar

        string _numDoLogMed, _quantProdLoteMed,
         _dataFabricacaoMed, _dataValidadeMed,
         _precoMinimoCosumidor,
         _codDeAgregacao,
         _tagDatalhamentoEspecifico,
         _codProdAnvisa,
         _precoMaxConsumidor;

        /// <summary>
        /// True when the legend under row 14's first fieldset contains "medicamentos". The check
        /// uses ordinal, case-sensitive Contains, so empty text gives false. InformacoesAddProd
        /// uses this flag to move one fieldset further along row 14.
        /// </summary>
        public bool ExistDetMed
        {
            get
            {
                if (!_existDetMed.HasValue)
                {
                    // Traced for prodIndx 0, the final selector is "fieldset > div >
                    // table:nth-child(3) table tr:nth-child(14) fieldset:nth-child(1) > legend",
                    // because the "#Prod > fieldset table" prefix is stripped and " table tr..."
                    // remains.
                    _existDetMed = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(14) fieldset:nth-child(1) > legend", prodIndx).Contains("medicamentos");
                }
                return _existDetMed.Value;
            }
        }
        /// <summary>
        /// Medication grid in row 14, first fieldset. Row 1 holds CodProdAnvisa, NumDoLogMed and
        /// QuantProdLoteMed in columns 1 to 3. Row 2 holds DataFabricacaoMed, DataValidadeMed and
        /// PrecoMaxConsumidor. None of these getters checks ExistDetMed, so the caller decides
        /// whether the values apply.
        /// </summary>
        public string NumDoLogMed
        {
            get
            {
                if (_numDoLogMed == null)
                {
                    // This selector has a single "table" after "#Prod > fieldset", so after
                    // stripping it continues with " tr:nth-child(14)" as a descendant of the
                    // product table. The fuel getters keep an extra " table" step.
                    _numDoLogMed = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(1) td:nth-child(2) span", prodIndx);
                }
                return _numDoLogMed;
            }
            set
            {
                _numDoLogMed = value;
            }
        }
        /// <summary>
        /// Row 1, column 3 of the medication grid, cached after the first read like the others.
        /// </summary>
        public string QuantProdLoteMed
        {
            get
            {
                if (_quantProdLoteMed == null)
                {
                    _quantProdLoteMed = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(1) td:nth-child(3) span", prodIndx);
                }
                return _quantProdLoteMed;
            }
            set
            {
                _quantProdLoteMed = value;
            }
        }
        /// <summary>
        /// Row 2, column 1 of the medication grid.
        /// </summary>
        public string DataFabricacaoMed
        {
            get
            {
                if (_dataFabricacaoMed == null)
                {
                    _dataFabricacaoMed = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(2) td:nth-child(1) span", prodIndx);
                }
                return _dataFabricacaoMed;
            }
            set
            {
                _dataFabricacaoMed = value;
            }
        }
        /// <summary>
        /// Row 2, column 2 of the medication grid.
        /// </summary>
        public string DataValidadeMed
        {
            get
            {
                if (_dataValidadeMed == null)
                {
                    _dataValidadeMed = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(2) td:nth-child(2) span", prodIndx);
                }
                return _dataValidadeMed;
            }
            set
            {
                _dataValidadeMed = value;
            }
        }
        /// <summary>
        /// Row 1, column 1. This is the same row and column position that CodProdANP reads in the
        /// fuel layout, so which reading applies depends on ExistDetMed and ExistDetComb.
        /// </summary>
        public string CodProdAnvisa
        {
            get
            {
                if (_codProdAnvisa == null)
                {
                    _codProdAnvisa = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(1) td:nth-child(1) span", prodIndx);
                }
                return _codProdAnvisa;
            }
            set
            {
                _codProdAnvisa = value;
            }
        }
        /// <summary>
        /// Row 2, column 3 of the medication grid.
        /// </summary>
        public string PrecoMaxConsumidor
        {
            get
            {
                if (_precoMaxConsumidor == null)
                {
                    _precoMaxConsumidor = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(2) td:nth-child(3) span", prodIndx);
                }
                return _precoMaxConsumidor;
            }
            set
            {
                _precoMaxConsumidor = value;
            }
        }
        /// <summary>
        /// These three are plain auto-properties, unlike the medication getters above. They return
        /// null until assigned, and nothing here reads them from the page.
        /// </summary>
        public string PrecoMinimoCosumidor { get; set; }
        public string CodDeAgregacao { get; set; }
        public string TagDatalhamentoEspecifico { get; set; }

        ////// Impostos

        string _cofinsBaseDeCalculo, _cofinsAliquota,
         _cofinsValor, _pisBaseDeCalculo,
         _pisAliquota, _pisValorDoPis,
         _impostoValorIPI, _impostoBaseDeCalculo,
         _icms900PercentualReducaoBCICMS,
         _icmsValorICMSST,
         _impostoCodigoDeSituacaoDaOperacaoSimplesNaciaonal,
         _icmsModalidadeDefinicaoDaBcIcmsNormal,
         _impostoCodidoDoEnquadramento,
         _impostoCnpjDoProdutor,
         _impostoQtdTotalUnidadePadrao,
         _impostoValorPorUnidade,
         _impostoAliquota;

        /// <summary>
        /// Plain storage. The destination-state ICMS values are read by the getters further down,
        /// not through this property.
        /// </summary>
        public string IcmsParaUfDestino { get; set; }

        /// <summary>
        /// Caches for the destination-state ICMS group. That group always lives in
        /// fieldset:nth-child(2), whatever NotExistRastro says.
        /// </summary>
        string _valBcIcmsUfDest,
        _percentIcmsUfDest,
        _aliqInternUfDest,
        _aliqInterestUfEnvDest,
        _percentProvUfDest,
        _valIcmsFCPUfDest,
        _valAliqInterestUfDest,
        _valAliqInterestUfRemet;

        /// <summary>
        /// Lot (Rastro) grid in row 7, first fieldset, row 1, columns 1 to 5: NumLoteProd,
        /// QtdProdLot, DataFabOuProducao, DataValidade and CodAgrega. These getters do not consult
        /// NotExistRastro, so they return whatever the cell holds, or "" when it is empty.
        /// </summary>
        public string NumLoteProd
        {
            get
            {
                if (_numLoteProd == null)
                {
                    // For prodIndx 1 this becomes "fieldset > div > table:nth-child(5)
                    // tr:nth-child(7) fieldset:nth-child(1) tr:nth-child(1) td:nth-child(1) span".
                    // Every step is a descendant match, and the first hit in document order is
                    // taken.
                    _numLoteProd = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(7) fieldset:nth-child(1) tr:nth-child(1) td:nth-child(1) span", prodIndx);
                }
                return _numLoteProd;
            }
            set
            {
                _numLoteProd = value;
            }
        }
        /// <summary>
        /// Row 1, column 2 of the lot grid.
        /// </summary>
        public string QtdProdLot
        {
            get
            {
                if (_qtdProdLot == null)
                {
                    _qtdProdLot = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(7) fieldset:nth-child(1) tr:nth-child(1) td:nth-child(2) span", prodIndx);
                }
                return _qtdProdLot;
            }
            set
            {
                _qtdProdLot = value;
            }
        }
        /// <summary>
        /// Row 1, column 3 of the lot grid.
        /// </summary>
        public string DataFabOuProducao
        {
            get
            {
                if (_dataFabOuProducao == null)
                {
                    _dataFabOuProducao = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(7) fieldset:nth-child(1) tr:nth-child(1) td:nth-child(3) span", prodIndx);
                }
                return _dataFabOuProducao;
            }
            set
            {
                _dataFabOuProducao = value;
            }
        }
        /// <summary>
        /// Row 1, column 4 of the lot grid.
        /// </summary>
        public string DataValidade
        {
            get
            {
                if (_dataValidade == null)
                {
                    _dataValidade = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(7) fieldset:nth-child(1) tr:nth-child(1) td:nth-child(4) span", prodIndx);
                }
                return _dataValidade;
            }
            set
            {
                _dataValidade = value;
            }
        }
        /// <summary>
        /// Row 1, column 5 of the lot grid.
        /// </summary>
        public string CodAgrega
        {
            get
            {
                if (_codAgrega == null)
                {
                    _codAgrega = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(7) fieldset:nth-child(1) tr:nth-child(1) td:nth-child(5) span", prodIndx);
                }
                return _codAgrega;
            }
            set
            {
                _codAgrega = value;
            }
        }

        /// <summary>
        /// Caches for the fuel grid in row 14. Its getters use the "?? (field = ...)" form, which
        /// queries, stores and returns in a single expression whenever the field is null.
        /// </summary>
        string _codProdANP, _descrProdAnp, _percGasNatural,
        _PerGlpDerivPetroleo,
        _PerGasNatNacional,
        _PerGasNatImportado,
        _ValorPartida,
        _QtdCombFaturada,
        _UfConsumo,
        _CODIF;

        /// <summary>
        /// Fuel grid, row 14, first fieldset. Row 1 holds CodProdANP, DescrProdAnp and
        /// PercGasNatural. Row 2 holds PerGlpDerivPetroleo, PerGasNatNacional and
        /// PerGarNatImportado. Row 3 holds ValorPartida, QtdCombFaturada and UfConsumo. Row 4 holds
        /// CODIF in column 1. None of these getters checks ExistDetComb first.
        /// </summary>
        public string CodProdANP
        {
            get
            {
                return _codProdANP ?? (_codProdANP = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(1) td:nth-child(1) span", prodIndx));
            }
            set
            {
                _codProdANP = value;
            }
        }
        /// <summary>
        /// Row 1, column 2 of the fuel grid.
        /// </summary>
        public string DescrProdAnp
        {
            get
            {
                return _descrProdAnp ?? (_descrProdAnp = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(1) td:nth-child(2) span", prodIndx));
            }
            set
            {
                _descrProdAnp = value;
            }
        }
        /// <summary>
        /// Row 1, column 3 of the fuel grid.
        /// </summary>
        public string PercGasNatural
        {
            get
            {
                return _percGasNatural ?? (_percGasNatural = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(1) td:nth-child(3) span", prodIndx));
            }
            set
            {
                _percGasNatural = value;
            }
        }
        /// <summary>
        /// Row 2, column 1 of the fuel grid.
        /// </summary>
        public string PerGlpDerivPetroleo
        {
            get
            {
                return _PerGlpDerivPetroleo ?? (_PerGlpDerivPetroleo = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(2) td:nth-child(1) span", prodIndx));
            }
            set
            {
                _PerGlpDerivPetroleo = value;
            }
        }
        /// <summary>
        /// Row 2, column 2 of the fuel grid.
        /// </summary>
        public string PerGasNatNacional
        {
            get
            {
                return _PerGasNatNacional ?? (_PerGasNatNacional = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(2) td:nth-child(2) span", prodIndx));
            }
            set
            {
                _PerGasNatNacional = value;
            }
        }
        /// <summary>
        /// Row 2, column 3 of the fuel grid. The backing field is _PerGasNatImportado.
        /// </summary>
        public string PerGarNatImportado
        {
            get
            {
                return _PerGasNatImportado ?? (_PerGasNatImportado = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(2) td:nth-child(3) span", prodIndx));
            }
            set
            {
                _PerGasNatImportado = value;
            }
        }
        /// <summary>
        /// Row 3, column 1 of the fuel grid.
        /// </summary>
        public string ValorPartida
        {
            get
            {
                return _ValorPartida ?? (_ValorPartida = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(3) td:nth-child(1) span", prodIndx));
            }
            set
            {
                _ValorPartida = value;
            }
        }
        /// <summary>
        /// Row 3, column 2 of the fuel grid.
        /// </summary>
        public string QtdCombFaturada
        {
            get
            {
                return _QtdCombFaturada ?? (_QtdCombFaturada = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(3) td:nth-child(2) span", prodIndx));
            }
            set
            {
                _QtdCombFaturada = value;
            }
        }
        /// <summary>
        /// Row 3, column 3 of the fuel grid.
        /// </summary>
        public string UfConsumo
        {
            get
            {
                return _UfConsumo ?? (_UfConsumo = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(3) td:nth-child(3) span", prodIndx));
            }
            set
            {
                _UfConsumo = value;
            }
        }
        /// <summary>
        /// Row 4, column 1, the only cell read from the fourth fuel row.
        /// </summary>
        public string CODIF {
            get
            {
                return _CODIF ?? (_CODIF = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(14) fieldset:nth-child(1) table tr:nth-child(4) td:nth-child(1) span", prodIndx));
            }
            set
            {
                _CODIF = value;
            }
        }

        /// <summary>
        /// True only when the first legend anywhere under row 14 equals the fuel title exactly,
        /// including its character-entity sequences. Any other text, or "", gives false. The
        /// selector has no fieldset index, so the first legend in document order decides the
        /// result.
        /// </summary>
        public bool ExistDetComb
        {
            get
            {
                if (!_existDetComb.HasValue)
                {
                    _existDetComb = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(14) legend", prodIndx) == "Detalhamento espec&#65533;fico de combust&#65533;vel";
                }
                return _existDetComb.Value;
            }
        }
        /// <summary>
        /// COFINS group in row 10, first fieldset, table row 2: base in column 1, rate in column 2,
        /// value in column 3.
        /// </summary>
        public string CofinsBaseDeCalculo
        {
            get
            {
                if (_cofinsBaseDeCalculo == null)
                {
                    _cofinsBaseDeCalculo = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(10) fieldset:nth-child(1) table tr:nth-child(2) td:nth-child(1) span", prodIndx);
                }
                return _cofinsBaseDeCalculo;
            }
            set
            {
                _cofinsBaseDeCalculo = value;
            }
        }
        /// <summary>
        /// Row 2, column 2 of the COFINS table.
        /// </summary>
        public string CofinsAliquota
        {
            get
            {
                if (_cofinsAliquota == null)
                {
                    _cofinsAliquota = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(10) fieldset:nth-child(1) table tr:nth-child(2) td:nth-child(2) span", prodIndx);
                }
                return _cofinsAliquota;
            }
            set
            {
                _cofinsAliquota = value;
            }
        }
        /// <summary>
        /// Row 2, column 3 of the COFINS table.
        /// </summary>
        public string CofinsValor
        {
            get
            {
                if (_cofinsValor == null)
                {
                    _cofinsValor = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(10) fieldset:nth-child(1) table tr:nth-child(2) td:nth-child(3) span", prodIndx);
                }
                return _cofinsValor;
            }
            set
            {
                _cofinsValor = value;
            }
        }
        /// <summary>
        /// PIS group in row 8, with the same layout as COFINS: table row 2, columns 1 to 3 for
        /// base, rate and value.
        /// </summary>
        public string PisBaseDeCalculo
        {
            get
            {
                if (_pisBaseDeCalculo == null)
                {
                    _pisBaseDeCalculo = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(8) fieldset:nth-child(1) table tr:nth-child(2) td:nth-child(1) span", prodIndx);
                }
                return _pisBaseDeCalculo;
            }
            set
            {
                _pisBaseDeCalculo = value;
            }
        }
        /// <summary>
        /// Row 2, column 2 of the PIS table.
        /// </summary>
        public string PisAliquota
        {
            get
            {
                if (_pisAliquota == null)
                {
                    _pisAliquota = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(8) fieldset:nth-child(1) table tr:nth-child(2) td:nth-child(2) span", prodIndx);
                }
                return _pisAliquota;
            }
            set
            {
                _pisAliquota = value;
            }
        }
        /// <summary>
        /// Row 2, column 3 of the PIS table.
        /// </summary>
        public string PisValorDoPis
        {
            get
            {
                if (_pisValorDoPis == null)
                {
                    _pisValorDoPis = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(8) fieldset:nth-child(1) table tr:nth-child(2) td:nth-child(3) span", prodIndx);
                }
                return _pisValorDoPis;
            }
            set
            {
                _pisValorDoPis = value;
            }
        }

        // principal
        string _icmsCol_1_1, _icmsCol_1_2,
         _icms51Col_1_2,
_icmsCol_1_3,
_icms51Col_1_3,
        _icmsCol_1_4,
        _icmsCol_1_5,
        _icmsCol_1_6,
        _icmsCol_1_7;

        // rodapé principal
        string _icmsCol_2_1,
        _icmsCol_2_2,
        _icmsCol_2_3,
        _icmsCol_2_4,
        _icmsCol_2_5,
        _icmsCol_2_6,
        _icmsCol_2_7;

        // meio
        string _icmsCol_3_1,
        _icmsCol_3_2,
        _icmsCol_3_3,
        _icmsCol_3_4,
        _icmsCol_3_5,
        _icmsCol_3_6,
        _icmsCol_3_7,
        _icmsCol_3_8;

        // final
        string _icmsCol_4_1,
        _icmsCol_4_2,
        _icmsCol_4_3;

        /// <summary>
        /// Cache for IcmspICMSST. IcmsPIcmsSTLabel reads the label of the same cell.
        /// </summary>
        string _icmspICMSST;

        /// ICMS sem detalhamento de rastro
        public bool NotExistRastro
        {
            // True unless the first legend in row 7's first fieldset reads exactly "Rastro". When
            // the lot block is present, the ICMS fieldset moves one place later. Example: the
            // legend is "Rastro", so this is false and IcmsCol_1_1 queries fieldset:nth-child(2)
            // instead of 1. The Ipi getters use the same flag to choose between 2 and 3.
            get
            {
                if (!_notExistRastro.HasValue)
                {
                    _notExistRastro = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(7) fieldset:nth-child(1) legend", prodIndx) != "Rastro";
                }

                return _notExistRastro.Value;
            }
        }

        /// <summary>
        /// ICMS fieldset, table:nth-child(2), row 1, column 1. The fieldset index comes from
        /// NotExistRastro, which runs its own query on first use.
        /// </summary>
        public string IcmsCol_1_1
        {
            get => _icmsCol_1_1 ?? (_icmsCol_1_1 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) table:nth-child(2) tr:nth-child(1) td:nth-child(1) span", prodIndx)); set => _icmsCol_1_1 = value;
        }
        /// <summary>
        /// Row 2, column 1 of the ICMS fieldset's direct child table.
        /// </summary>
        public string IcmsCol_1_2
        {
            get => _icmsCol_1_2 ?? (_icmsCol_1_2 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(2) td:nth-child(1) span", prodIndx)); set => _icmsCol_1_2 = value;
        }

        /// <summary>
        /// Always reads fieldset 1, table:nth-child(4), row 1, column 1, with no Rastro shift.
        /// </summary>
        public string Icms51Col_1_2
        {
            get => _icms51Col_1_2 ?? (_icms51Col_1_2 = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(1) > table:nth-child(4) tr:nth-child(1) td:nth-child(1) span", prodIndx)); set => _icms51Col_1_2 = value;
        }

        /// <summary>
        /// Fixed to fieldset 1, row 2, column 1. This is the same cell IcmsCol_1_2 reads when
        /// NotExistRastro is true, but here it does not move when a Rastro block exists.
        /// </summary>
        public string Icms51Col_1_3
        {
            get => _icms51Col_1_3 ?? (_icms51Col_1_3 = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(1) > table tr:nth-child(2) td:nth-child(1) span", prodIndx)); set => _icms51Col_1_3 = value;
        }

        /// <summary>
        /// Row 3, column 1 of the ICMS direct child table, with the fieldset chosen by
        /// NotExistRastro.
        /// </summary>
        public string IcmsCol_1_3
        {
            get => _icmsCol_1_3 ?? (_icmsCol_1_3 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(3) td:nth-child(1) span", prodIndx)); set => _icmsCol_1_3 = value;
        }
        /// <summary>
        /// Row 4, column 1, which is the same selector IcmsCol_4_1 uses. An empty cell gives "" on
        /// the first read. On any later read the cached "" reaches the else branch and becomes
        /// "0.00", which is stored and returned from then on. A setter that assigns "" also leads
        /// to "0.00" on the next read.
        /// </summary>
        public string IcmsCol_1_4
        {
            get
            {
                if (_icmsCol_1_4 == null)
                {
                    _icmsCol_1_4 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(4) td:nth-child(1) span", prodIndx);
                }
                else if (string.IsNullOrEmpty(_icmsCol_1_4))
                {
                    _icmsCol_1_4 = "0.00";
                }
                return _icmsCol_1_4;
            }
            set
            {
                _icmsCol_1_4 = value;
            }
        }
        /// <summary>
        /// Unlike IcmsCol_1_3, this selector keeps " table tr:nth-child(7)" after stripping, so the
        /// ICMS fieldset is looked for inside row 7 and then table row 5, column 1 is read.
        /// </summary>
        public string IcmsCol_1_5
        {
            get
            {
                return _icmsCol_1_5 ?? (_icmsCol_1_5 = QueryProductImposto(HTMLProd, $"#Prod > fieldset table table tr:nth-child(7) fieldset:nth-child({(NotExistRastro ? "1" : "2")}) table tr:nth-child(5) td:nth-child(1) span", prodIndx));
            }
            set
            {
                _icmsCol_1_5 = value;
            }
        }
        /// <summary>
        /// Row 6, column 1 inside row 7's ICMS fieldset. It follows the same "0.00 on a later empty
        /// read" rule as IcmsCol_1_4.
        /// </summary>
        public string IcmsCol_1_6
        {
            get
            {
                if (_icmsCol_1_6 == null)
                {
                    _icmsCol_1_6 = QueryProductImposto(HTMLProd, $"#Prod > fieldset table table tr:nth-child(7) fieldset:nth-child({(NotExistRastro ? "1" : "2")}) table tr:nth-child(6) td:nth-child(1) span", prodIndx);
                }
                else if (string.IsNullOrEmpty(_icmsCol_1_6))
                {
                    _icmsCol_1_6 = "0.00";
                }
                return _icmsCol_1_6;
            }
            set
            {
                _icmsCol_1_6 = value;
            }
        }
        /// <summary>
        /// Row 7, column 1 of the ICMS direct child table.
        /// </summary>
        public string IcmsCol_1_7
        {
            get
            {
                return _icmsCol_1_7 ?? (_icmsCol_1_7 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(7) td:nth-child(1) span", prodIndx));
            }
            set
            {
                _icmsCol_1_7 = value;
            }
        }

        /// <summary>
        /// Row 1, column 2 of table:nth-child(2), beside IcmsCol_1_1.
        /// </summary>
        public string IcmsCol_2_1
        {
            get
            {
                return _icmsCol_2_1 ?? (_icmsCol_2_1 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) table:nth-child(2) tr:nth-child(1) td:nth-child(2) span", prodIndx));
            }
            set
            {
                _icmsCol_2_1 = value;
            }
        }
        /// <summary>
        /// Row 2, column 2 of the direct child table. IcmsVbcIcmsRetLabel checks the label of this
        /// cell.
        /// </summary>
        public string IcmsCol_2_2
        {
            get
            {
                return _icmsCol_2_2 ?? (_icmsCol_2_2 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(2) td:nth-child(2) span", prodIndx));
            }
            set
            {
                _icmsCol_2_2 = value;
            }
        }
        /// <summary>
        /// The field keeps the raw text, so the page is queried once, but the getter returns null
        /// when that text is empty or contains a newline. Example: a cell whose text is "12,00" is
        /// returned unchanged, while text containing a line break returns null on every read.
        /// </summary>
        public string IcmsCol_2_3
        {
            get
            {
                if (_icmsCol_2_3 == null)
                {
                    _icmsCol_2_3 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(3) td:nth-child(2) span", prodIndx);
                }
                return (string.IsNullOrEmpty(_icmsCol_2_3) || _icmsCol_2_3.Contains("\n")) ? null : _icmsCol_2_3;
            }
            set
            {
                _icmsCol_2_3 = value;
            }
        }
        /// <summary>
        /// Row 4, column 2 inside row 7's ICMS fieldset.
        /// </summary>
        public string IcmsCol_2_4
        {
            get
            {
                return _icmsCol_2_4 ?? (_icmsCol_2_4 = QueryProductImposto(HTMLProd, $"#Prod > fieldset table table tr:nth-child(7) fieldset:nth-child({(NotExistRastro ? "1" : "2")}) table tr:nth-child(4) td:nth-child(2) span", prodIndx));
            }
            set
            {
                _icmsCol_2_4 = value;
            }
        }
        /// <summary>
        /// Row 5, column 2 inside row 7's ICMS fieldset.
        /// </summary>
        public string IcmsCol_2_5
        {
            get
            {
                return _icmsCol_2_5 ?? (_icmsCol_2_5 = QueryProductImposto(HTMLProd, $"#Prod > fieldset table table tr:nth-child(7) fieldset:nth-child({(NotExistRastro ? "1" : "2")}) table tr:nth-child(5) td:nth-child(2) span", prodIndx));
            }
            set
            {
                _icmsCol_2_5 = value;
            }
        }
        /// <summary>
        /// Row 6, column 2 of the direct child table, with "0.00" on later reads when the cell was
        /// empty.
        /// </summary>
        public string IcmsCol_2_6
        {
            get
            {
                if (_icmsCol_2_6 == null)
                {
                    _icmsCol_2_6 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(6) td:nth-child(2) span", prodIndx);
                }
                else if (string.IsNullOrEmpty(_icmsCol_2_6))
                {
                    _icmsCol_2_6 = "0.00";
                }

                return _icmsCol_2_6;
            }
            set
            {
                _icmsCol_2_6 = value;
            }
        }
        /// <summary>
        /// Fixed to fieldset 1, row 7, column 2, with no Rastro shift.
        /// </summary>
        public string IcmsCol_2_7
        {
            get => _icmsCol_2_7 ?? (_icmsCol_2_7 = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(1) > table tr:nth-child(7) td:nth-child(2) span", prodIndx)); set => _icmsCol_2_7 = value;
        }

        /// <summary>
        /// Row 1, column 3 of the ICMS direct child table. The text is then cut as described below.
        /// </summary>
        public string IcmsCol_3_1
        {
            get
            {
                if (_icmsCol_3_1 == null)
                {
                    _icmsCol_3_1 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(1) td:nth-child(3) span", prodIndx);
                }
                else if (string.IsNullOrEmpty(_icmsCol_3_1))
                {
                    _icmsCol_3_1 = string.Empty;
                }

                // When the cell holds one of these label texts, only the first character is kept.
                // For example, "3 - Valor da Opera&#231;&#227;o" becomes "3". The shortened value
                // is cached, and one character can no longer contain a label, so later reads
                // return it unchanged. Empty text contains none of the labels, so Substring never
                // runs on an empty string.
                if (_icmsCol_3_1.Contains("Valor da Opera&#231;&#227;o") ||
                    _icmsCol_3_1.Contains("Valor da Opera&#65533;&#65533;o") ||
                    _icmsCol_3_1.Contains("Pre&#65533;o tabelado ou m&#65533;x. sugerido"))
                {
                    _icmsCol_3_1 = _icmsCol_3_1.Substring(0, 1);
                }

                return _icmsCol_3_1;
            }
            set
            {
                _icmsCol_3_1 = value;
            }
        }
        /// <summary>
        /// Row 2, column 3 of the direct child table.
        /// </summary>
        public string IcmsCol_3_2
        {
            get
            {
                return _icmsCol_3_2 ?? (_icmsCol_3_2 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(2) td:nth-child(3) span", prodIndx));
            }
            set
            {
                _icmsCol_3_2 = value;
            }
        }
        /// <summary>
        /// Row 3, column 3 of the direct child table, cached as read with no defaulting.
        /// </summary>
        public string IcmsCol_3_3
        {
            get
            {
                if (_icmsCol_3_3 == null)
                {
                    _icmsCol_3_3 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(3) td:nth-child(3) span", prodIndx);
                }
                return _icmsCol_3_3;
            }
            set
            {
                _icmsCol_3_3 = value;
            }
        }
        /// <summary>
        /// Row 4, column 3 inside row 7's ICMS fieldset.
        /// </summary>
        public string IcmsCol_3_4
        {
            get
            {
                if (_icmsCol_3_4 == null)
                {
                    _icmsCol_3_4 = QueryProductImposto(HTMLProd, $"#Prod > fieldset table table tr:nth-child(7) fieldset:nth-child({(NotExistRastro ? "1" : "2")}) table tr:nth-child(4) td:nth-child(3) span", prodIndx);
                }
                return _icmsCol_3_4;
            }
            set
            {
                _icmsCol_3_4 = value;
            }
        }
        /// <summary>
        /// Row 5, column 3 inside row 7's ICMS fieldset.
        /// </summary>
        public string IcmsCol_3_5
        {
            get
            {
                if (_icmsCol_3_5 == null)
                {
                    _icmsCol_3_5 = QueryProductImposto(HTMLProd, $"#Prod > fieldset table table tr:nth-child(7) fieldset:nth-child({(NotExistRastro ? "1" : "2")}) table tr:nth-child(5) td:nth-child(3) span", prodIndx);
                }
                return _icmsCol_3_5;
            }
            set
            {
                _icmsCol_3_5 = value;
            }
        }
        /// <summary>
        /// Row 6, column 3 inside row 7's ICMS fieldset.
        /// </summary>
        public string IcmsCol_3_6
        {
            get
            {
                if (_icmsCol_3_6 == null)
                {
                    _icmsCol_3_6 = QueryProductImposto(HTMLProd, $"#Prod > fieldset table table tr:nth-child(7) fieldset:nth-child({(NotExistRastro ? "1" : "2")}) table tr:nth-child(6) td:nth-child(3) span", prodIndx);
                }
                return _icmsCol_3_6;
            }
            set
            {
                _icmsCol_3_6 = value;
            }
        }
        /// <summary>
        /// Fixed to fieldset 1, row 7, column 3.
        /// </summary>
        public string IcmsCol_3_7
        {
            get
            {
                return _icmsCol_3_7 ?? (_icmsCol_3_7 = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(1) > table tr:nth-child(7) td:nth-child(3) span", prodIndx));
            }
            set
            {
                _icmsCol_3_7 = value;
            }
        }
        /// <summary>
        /// Fixed to fieldset 1, row 3, column 2. It uses a descendant "table" rather than "&gt;
        /// table", so the first matching row in any nested table counts.
        /// </summary>
        public string IcmsCol_3_8
        {
            get
            {
                return _icmsCol_3_8 ?? (_icmsCol_3_8 = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(1) table tr:nth-child(3) td:nth-child(2) span", prodIndx));
            }
            set
            {
                _icmsCol_3_8 = value;
            }
        }

        /// <summary>
        /// Same selector as IcmsCol_1_4, but with no "0.00" substitution, so an empty cell stays
        /// "".
        /// </summary>
        public string IcmsCol_4_1
        {
            get
            {
                return _icmsCol_4_1 ?? (_icmsCol_4_1 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(4) td:nth-child(1) span", prodIndx));
            }
            set
            {
                _icmsCol_4_1 = value;
            }
        }
        /// <summary>
        /// Row 4, column 2 of the ICMS direct child table.
        /// </summary>
        public string IcmsCol_4_2
        {
            get
            {
                return _icmsCol_4_2 ?? (_icmsCol_4_2 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(4) td:nth-child(2) span", prodIndx));
            }
            set
            {
                _icmsCol_4_2 = value;
            }
        }
        /// <summary>
        /// Row 4, column 3 of the ICMS direct child table.
        /// </summary>
        public string IcmsCol_4_3
        {
            get
            {
                return _icmsCol_4_3 ?? (_icmsCol_4_3 = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(4) td:nth-child(3) span", prodIndx));
            }
            set
            {
                _icmsCol_4_3 = value;
            }
        }
        /// <summary>
        /// Row 2, column 1 of table:nth-child(2) in the ICMS fieldset. IcmsPIcmsSTLabel tells which
        /// field this cell carries.
        /// </summary>
        public string IcmspICMSST
        {
            get
            {
                return _icmspICMSST ?? (_icmspICMSST = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) table:nth-child(2) tr:nth-child(2) td:nth-child(1) span", prodIndx));
            }
            set
            {
                _icmspICMSST = value;
            }
        }

        /// <summary>
        /// Queries the label of IcmspICMSST's cell on every read; the nullable field is overwritten
        /// each time rather than checked. The result is true only for an exact match with the label
        /// text as written, entities included.
        /// </summary>
        public bool IcmsPIcmsSTLabel
        {
            get
            {
                _icmsPIcmsSTLabel = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) table:nth-child(2) tr:nth-child(2) td:nth-child(1) label", prodIndx) == "Al&#65533;quota suportada pelo Consumidor Final";
                return _icmsPIcmsSTLabel.Value;
            }
        }

        /// <summary>
        /// Queries the label of IcmsCol_2_2's cell on every read. It is true only when that label
        /// is exactly "Valor do ICMS ST retido".
        /// </summary>
        public bool IcmsVbcIcmsRetLabel
        {
            get
            {
                _icmsVbcIcmsRet = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "1" : "2")}) > table tr:nth-child(2) td:nth-child(2) label", prodIndx) == "Valor do ICMS ST retido";
                return _icmsVbcIcmsRet.Value;
            }
        }

        /// <summary>
        /// True unless fieldset 3's first legend is exactly the IPI title. Example: with an IPI
        /// legend there, this is false and the Imposto getters read fieldset 3. Any other legend,
        /// including the import-tax one, sends them to fieldset 2.
        /// </summary>
        public bool NotExistProdIndust
        {
            get
            {
                if (!_notExistProdIndust.HasValue)
                {
                    _notExistProdIndust = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(3) legend", prodIndx) != "Imposto Sobre Produtos Industrializados";
                }
                return _notExistProdIndust.Value;
            }
        }
        /// <summary>
        /// IPI grid cell row 4, column 1, with the fieldset chosen by NotExistProdIndust. The
        /// Imposto getters use this grid: row 1 columns 2 and 3, row 2 columns 1 to 3, row 3
        /// columns 1 to 3, and row 4 columns 1 and 2.
        /// </summary>
        public string ImpostoBaseDeCalculo
        {
            get
            {
                if (_impostoBaseDeCalculo == null)
                {
                    // The Ipi getters further down read the same grid positions but pick the
                    // fieldset from NotExistRastro. With no Rastro block and an IPI legend at
                    // fieldset 3, this getter reads fieldset 3 while IpiValBC reads fieldset 2.
                    _impostoBaseDeCalculo = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistProdIndust ? "2" : "3")}) table tr:nth-child(4) td:nth-child(1) span", prodIndx);
                }
                return _impostoBaseDeCalculo;
            }
            set
            {
                _impostoBaseDeCalculo = value;
            }
        }
        /// <summary>
        /// Fixed to fieldset 1, row 5, column 1, regardless of NotExistRastro. It returns "0.00" on
        /// later reads when the first read was empty.
        /// </summary>
        public string IcmsValorICMSST
        {
            get
            {
                if (_icmsValorICMSST == null)
                {
                    _icmsValorICMSST = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(1) > table tr:nth-child(5) td:nth-child(1) span", prodIndx);
                }
                else if (string.IsNullOrEmpty(_icmsValorICMSST))
                {
                    _icmsValorICMSST = "0.00";
                }
                return _icmsValorICMSST;
            }
            set
            {
                _icmsValorICMSST = value;
            }
        }
        /// <summary>
        /// Row 1, column 2 of the IPI grid.
        /// </summary>
        public string ImpostoCodidoDoEnquadramento
        {
            get
            {
                if (_impostoCodidoDoEnquadramento == null)
                {
                    _impostoCodidoDoEnquadramento = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistProdIndust ? "2" : "3")}) table tr:nth-child(1) td:nth-child(2) span", prodIndx);
                }
                return _impostoCodidoDoEnquadramento;
            }
            set
            {
                _impostoCodidoDoEnquadramento = value;
            }
        }
        /// <summary>
        /// Row 2, column 1 of the IPI grid.
        /// </summary>
        public string ImpostoCnpjDoProdutor
        {
            get
            {
                if (_impostoCnpjDoProdutor == null)
                {
                    _impostoCnpjDoProdutor = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistProdIndust ? "2" : "3")}) table tr:nth-child(2) td:nth-child(1) span", prodIndx);
                }
                return _impostoCnpjDoProdutor;
            }
            set
            {
                _impostoCnpjDoProdutor = value;
            }
        }
        /// <summary>
        /// Row 3, column 1 of the IPI grid.
        /// </summary>
        public string ImpostoQtdTotalUnidadePadrao
        {
            get
            {
                if (_impostoQtdTotalUnidadePadrao == null)
                {
                    _impostoQtdTotalUnidadePadrao = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistProdIndust ? "2" : "3")}) table tr:nth-child(3) td:nth-child(1) span", prodIndx);
                }
                return _impostoQtdTotalUnidadePadrao;
            }
            set
            {
                _impostoQtdTotalUnidadePadrao = value;
            }
        }
        /// <summary>
        /// Row 3, column 2 of the IPI grid.
        /// </summary>
        public string ImpostoValorPorUnidade
        {
            get
            {
                if (_impostoValorPorUnidade == null)
                {
                    _impostoValorPorUnidade = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistProdIndust ? "2" : "3")}) table tr:nth-child(3) td:nth-child(2) span", prodIndx);
                }
                return _impostoValorPorUnidade;
            }
            set
            {
                _impostoValorPorUnidade = value;
            }
        }
        /// <summary>
        /// Row 4, column 2 of the IPI grid.
        /// </summary>
        public string ImpostoAliquota
        {
            get
            {
                if (_impostoAliquota == null)
                {
                    _impostoAliquota = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistProdIndust ? "2" : "3")}) table tr:nth-child(4) td:nth-child(2) span", prodIndx);
                }
                return _impostoAliquota;
            }
            set
            {
                _impostoAliquota = value;
            }
        }
        /// <summary>
        /// Row 3, column 3 of the IPI grid. It follows the same "0.00 on a later empty read" rule
        /// as the other defaulting getters.
        /// </summary>
        public string ImpostoValorIPI
        {
            get
            {
                if (_impostoValorIPI == null)
                {
                    _impostoValorIPI = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistProdIndust ? "2" : "3")}) table tr:nth-child(3) td:nth-child(3) span", prodIndx);
                }
                else if (string.IsNullOrEmpty(_impostoValorIPI))
                {
                    _impostoValorIPI = "0.00";
                }
                return _impostoValorIPI;
            }
            set
            {
                _impostoValorIPI = value;
            }
        }
        /// <summary>
        /// Destination-state group, always fieldset 2. Row 1 holds the base in column 1 and
        /// PercentIcmsUfDest in column 3. Row 2 holds AliqInternUfDest, AliqInterestUfEnvDest and
        /// PercentProvUfDest. Row 3 holds ValIcmsFCPUfDest, ValAliqInterestUfDest and
        /// ValAliqInterestUfRemet. Each getter turns a cached "" into "0.00" from the second read
        /// on.
        /// </summary>
        public string ValorBcIcmsUfDest
        {
            get
            {
                if (_valBcIcmsUfDest == null)
                {
                    _valBcIcmsUfDest = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(2) > table tr:nth-child(1) td:nth-child(1) span", prodIndx);
                }
                else if (string.IsNullOrEmpty(_valBcIcmsUfDest))
                {
                    _valBcIcmsUfDest = "0.00";
                }
                return _valBcIcmsUfDest;
            }
            set
            {
                _valBcIcmsUfDest = value;
            }
        }

        /// <summary>
        /// Row 1, column 3 of the destination-state table.
        /// </summary>
        public string PercentIcmsUfDest
        {
            get
            {
                if (_percentIcmsUfDest == null)
                {
                    _percentIcmsUfDest = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(2) > table tr:nth-child(1) td:nth-child(3) span", prodIndx);
                }
                else if (string.IsNullOrEmpty(_percentIcmsUfDest))
                {
                    _percentIcmsUfDest = "0.00";
                }

                return _percentIcmsUfDest;
            }
            set
            {
                _percentIcmsUfDest = value;
            }
        }

        /// <summary>
        /// Row 2, column 1 of the destination-state table.
        /// </summary>
        public string AliqInternUfDest
        {
            get
            {
                if (_aliqInternUfDest == null)
                {
                    _aliqInternUfDest = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(2) > table tr:nth-child(2) td:nth-child(1) span", prodIndx);
                }
                else if (string.IsNullOrEmpty(_aliqInternUfDest))
                {
                    _aliqInternUfDest = "0.00";
                }

                return _aliqInternUfDest;
            }
            set
            {
                _aliqInternUfDest = value;
            }
        }

        /// <summary>
        /// Row 3, column 3. The first read caches the span text. On later reads, when the label
        /// contains the remitter title, the span is queried again each time. Otherwise a cached ""
        /// becomes "0.00". Example: the label matches and the cell holds "5,00", so each read
        /// re-queries and returns "5,00".
        /// </summary>
        public string ValAliqInterestUfRemet
        {
            get
            {
                // The label is read on every call, even the first, where the cached-null branch
                // ignores it. Because QueryProductImposto returns "" rather than null, the
                // Contains call below never receives null.
                string val = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(2) > table tr:nth-child(3) td:nth-child(3) label", prodIndx);

                if (_valAliqInterestUfRemet == null)
                {
                    _valAliqInterestUfRemet = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(2) > table tr:nth-child(3) td:nth-child(3) span", prodIndx);
                }
                else
                {
                    if (val.Contains("Valor ICMS Interestadual UF Remetente"))
                    {
                        _valAliqInterestUfRemet = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(2) > table tr:nth-child(3) td:nth-child(3) span", prodIndx);
                    }
                    else if (string.IsNullOrEmpty(_valAliqInterestUfRemet))
                    {
                        _valAliqInterestUfRemet = "0.00";
                    }
                }
                return _valAliqInterestUfRemet;
            }
            set
            {
                _valAliqInterestUfRemet = value;
            }
        }
        /// <summary>
        /// Same pattern as ValAliqInterestUfRemet for row 3, column 2. It re-queries while the
        /// label contains the destination title, and otherwise turns a cached "" into "0.00".
        /// </summary>
        public string ValAliqInterestUfDest
        {
            get
            {
                string val = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(2) > table tr:nth-child(3) td:nth-child(2) label", prodIndx);

                if (_valAliqInterestUfDest == null)
                {
                    _valAliqInterestUfDest = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(2) > table tr:nth-child(3) td:nth-child(2) span", prodIndx);
                }
                else
                {
                    if (val.Contains("Valor ICMS Interestadual UF Destino"))
                    {
                        _valAliqInterestUfDest = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(2) > table tr:nth-child(3) td:nth-child(2) span", prodIndx);
                    }
                    else if (string.IsNullOrEmpty(_valAliqInterestUfDest))
                    {
                        _valAliqInterestUfDest = "0.00";
                    }
                }
                return _valAliqInterestUfDest;
            }
            set
            {
                _valAliqInterestUfDest = value;
            }
        }

        /// <summary>
        /// Row 2, column 3 of the destination-state table.
        /// </summary>
        public string PercentProvUfDest
        {
            get
            {
                if (_percentProvUfDest == null)
                {
                    _percentProvUfDest = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(2) > table tr:nth-child(2) td:nth-child(3) span", prodIndx);
                }
                else if (string.IsNullOrEmpty(_percentProvUfDest))
                {
                    _percentProvUfDest = "0.00";
                }

                return _percentProvUfDest;
            }
            set
            {
                _percentProvUfDest = value;
            }
        }
        /// <summary>
        /// Row 3, column 1 of the destination-state table.
        /// </summary>
        public string ValIcmsFCPUfDest
        {
            get
            {
                if (_valIcmsFCPUfDest == null)
                {
                    _valIcmsFCPUfDest = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(2) > table tr:nth-child(3) td:nth-child(1) span", prodIndx);
                }
                else if (string.IsNullOrEmpty(_valIcmsFCPUfDest))
                {
                    _valIcmsFCPUfDest = "0.00";
                }
                return _valIcmsFCPUfDest;
            }
            set
            {
                _valIcmsFCPUfDest = value;
            }
        }
        /// <summary>
        /// Row 2, column 2 of the destination-state table.
        /// </summary>
        public string AliqInterestUfEnvDest
        {
            get
            {
                if (_aliqInterestUfEnvDest == null)
                {
                    _aliqInterestUfEnvDest = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(2) > table tr:nth-child(2) td:nth-child(2) span", prodIndx);
                }
                else if (string.IsNullOrEmpty(_aliqInterestUfEnvDest))
                {
                    _aliqInterestUfEnvDest = "0.00";
                }
                return _aliqInterestUfEnvDest;
            }
            set
            {
                _aliqInterestUfEnvDest = value;
            }
        }


        string _impostoCST,
_impostoQtdSelo,
_informacoesAddProd,
_impostoCodigoDoSelo;

        /// <summary>
        /// Row 2, column 3 of the IPI grid, with the fieldset chosen by NotExistProdIndust.
        /// </summary>
        public string ImpostoCST
        {
            get
            {
                if (_impostoCST == null)
                {
                    _impostoCST = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistProdIndust ? "2" : "3")}) table tr:nth-child(2) td:nth-child(3) span", prodIndx);
                }
                return _impostoCST;
            }
            set
            {
                _impostoCST = value;
            }
        }
        /// <summary>
        /// Row 2, column 2 of the IPI grid.
        /// </summary>
        public string ImpostoQtdSelo
        {
            get
            {
                if (_impostoQtdSelo == null)
                {
                    _impostoQtdSelo = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistProdIndust ? "2" : "3")}) table tr:nth-child(2) td:nth-child(2) span", prodIndx);
                }
                return _impostoQtdSelo;
            }
            set
            {
                _impostoQtdSelo = value;
            }
        }
        /// <summary>
        /// Row 14, row 1, column 1 of the fieldset after the medication block. ExistDetMed true
        /// selects fieldset 2, otherwise fieldset 1. Reading this property triggers the ExistDetMed
        /// query if it has not run yet.
        /// </summary>
        public string InformacoesAddProd
        {
            get
            {
                if (_informacoesAddProd == null)
                {
                    _informacoesAddProd = QueryProductImposto(HTMLProd, $"#Prod > fieldset table table tr:nth-child(14) fieldset:nth-child({(ExistDetMed ? "2" : "1")}) table tr:nth-child(1) td:nth-child(1) span", prodIndx);
                }
                return _informacoesAddProd;
            }
            set
            {
                _informacoesAddProd = value;
            }
        }
        /// <summary>
        /// Row 1, column 3 of the IPI grid.
        /// </summary>
        public string ImpostoCodigoDoSelo
        {
            get
            {
                if (_impostoCodigoDoSelo == null)
                {
                    _impostoCodigoDoSelo = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistProdIndust ? "2" : "3")}) table tr:nth-child(1) td:nth-child(3) span", prodIndx);
                }
                return _impostoCodigoDoSelo;
            }
            set
            {
                _impostoCodigoDoSelo = value;
            }
        }
        /// <summary>
        /// Ipi grid, with the fieldset picked by NotExistRastro: 2 without a lot block, 3 with one.
        /// Row 1 holds IpiClassEnq, IpiCodEnq and IpiCodSelo. Row 2 holds IpiCnpjProd, IpiQtdSelo
        /// and IpiCST. Row 3 holds IpiQtdUnidPadr, IpiValPorUnid and IpiValIPI. Row 4 holds
        /// IpiValBC and IpiAliq.
        /// </summary>
        public string IpiCodEnq
        {
            get
            {
                if (_ipiCodEnq == null)
                {
                    _ipiCodEnq = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "2" : "3")}) table tr:nth-child(1) td:nth-child(2) span", prodIndx);
                }
                return _ipiCodEnq;
            }
            set
            {
                _ipiCodEnq = value;
            }
        }

        /// <summary>
        /// Row 1, column 1 of the Ipi grid.
        /// </summary>
        public string IpiClassEnq
        {
            get
            {
                if (_ipiClassEnq == null)
                {
                    _ipiClassEnq = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "2" : "3")}) table tr:nth-child(1) td:nth-child(1) span", prodIndx);
                }
                return _ipiClassEnq;
            }
            set
            {
                _ipiClassEnq = value;
            }
        }

        /// <summary>
        /// Row 1, column 3 of the Ipi grid.
        /// </summary>
        public string IpiCodSelo
        {
            get
            {
                if (_ipiCodSelo == null)
                {
                    _ipiCodSelo = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "2" : "3")}) table tr:nth-child(1) td:nth-child(3) span", prodIndx);
                }
                return _ipiCodSelo;
            }
            set
            {
                _ipiCodSelo = value;
            }
        }

        /// <summary>
        /// Row 2, column 1 of the Ipi grid.
        /// </summary>
        public string IpiCnpjProd
        {
            get
            {
                if (_ipiCnpjProd == null)
                {
                    _ipiCnpjProd = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "2" : "3")}) table tr:nth-child(2) td:nth-child(1) span", prodIndx);
                }
                return _ipiCnpjProd;
            }
            set
            {
                _ipiCnpjProd = value;
            }
        }

        /// <summary>
        /// Row 2, column 2 of the Ipi grid.
        /// </summary>
        public string IpiQtdSelo
        {
            get
            {
                if (_ipiQtdSelo == null)
                {
                    _ipiQtdSelo = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "2" : "3")}) table tr:nth-child(2) td:nth-child(2) span", prodIndx);
                }
                return _ipiQtdSelo;
            }
            set
            {
                _ipiQtdSelo = value;
            }
        }

        /// <summary>
        /// Row 2, column 3 of the Ipi grid.
        /// </summary>
        public string IpiCST
        {
            get
            {
                if (_ipiCST == null)
                {
                    _ipiCST = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "2" : "3")}) table tr:nth-child(2) td:nth-child(3) span", prodIndx);
                }
                return _ipiCST;
            }
            set
            {
                _ipiCST = value;
            }
        }

        /// <summary>
        /// Row 3, column 1 of the Ipi grid.
        /// </summary>
        public string IpiQtdUnidPadr
        {
            get
            {
                if (_ipiQtdUnidPadr == null)
                {
                    _ipiQtdUnidPadr = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "2" : "3")}) table tr:nth-child(3) td:nth-child(1) span", prodIndx);
                }
                return _ipiQtdUnidPadr;
            }
            set
            {
                _ipiQtdUnidPadr = value;
            }
        }

        /// <summary>
        /// Row 3, column 2 of the Ipi grid.
        /// </summary>
        public string IpiValPorUnid
        {
            get
            {
                if (_ipiValPorUnid == null)
                {
                    _ipiValPorUnid = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "2" : "3")}) table tr:nth-child(3) td:nth-child(2) span", prodIndx);
                }
                return _ipiValPorUnid;
            }
            set
            {
                _ipiValPorUnid = value;
            }
        }

        /// <summary>
        /// Row 3, column 3 of the Ipi grid, cached as read with no "0.00" default.
        /// </summary>
        public string IpiValIPI
        {
            get
            {
                if (_ipiValIpi == null)
                {
                    _ipiValIpi = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "2" : "3")}) table tr:nth-child(3) td:nth-child(3) span", prodIndx);
                }
                return _ipiValIpi;
            }
            set
            {
                _ipiValIpi = value;
            }
        }

        /// <summary>
        /// Row 4, column 1 of the Ipi grid.
        /// </summary>
        public string IpiValBC
        {
            get
            {
                if (_ipiValBc == null)
                {
                    _ipiValBc = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "2" : "3")}) table tr:nth-child(4) td:nth-child(1) span", prodIndx);
                }
                return _ipiValBc;
            }
            set
            {
                _ipiValBc = value;
            }
        }

        /// <summary>
        /// Row 4, column 2 of the Ipi grid.
        /// </summary>
        public string IpiAliq
        {
            get
            {
                if (_ipiAliq == null)
                {
                    _ipiAliq = QueryProductImposto(HTMLProd, $"#Prod > fieldset fieldset:nth-child({(NotExistRastro ? "2" : "3")}) table tr:nth-child(4) td:nth-child(2) span", prodIndx);
                }
                return _ipiAliq;
            }
            set
            {
                _ipiAliq = value;
            }
        }

        /// <summary>
        /// PIS ST lives in row 9, between PIS in row 8 and COFINS in row 10.
        /// </summary>
        bool? _existPisSt = null;
        string _vBCPisST,
             _pPisST,
             _vPisST;

        /// <summary>
        /// True only when row 9's first-fieldset legend is exactly "PISST". The value getters below
        /// read row 1, columns 1 to 3 whether or not this flag is true.
        /// </summary>
        public bool ExistPisSt
        {
            get
            {
                if (!_existPisSt.HasValue)
                {
                    _existPisSt = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(9) fieldset:nth-child(1) legend", prodIndx) == "PISST";
                }
                return _existPisSt.Value;
            }
        }
        /// <summary>
        /// Row 9 PIS ST table, row 1, column 1.
        /// </summary>
        public string VBCPisST
        {
            get
            {
                if (_vBCPisST == null)
                {
                    _vBCPisST = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(9) fieldset:nth-child(1) table tr:nth-child(1) td:nth-child(1) span", prodIndx);
                }
                return _vBCPisST;
            }
            set
            {
                _vBCPisST = value;
            }
        }
        /// <summary>
        /// Row 9 PIS ST table, row 1, column 2.
        /// </summary>
        public string PPisST
        {
            get
            {
                if (_pPisST == null)
                {
                    _pPisST = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(9) fieldset:nth-child(1) table tr:nth-child(1) td:nth-child(2) span", prodIndx);
                }
                return _pPisST;
            }
            set
            {
                _pPisST = value;
            }
        }
        /// <summary>
        /// Row 9 PIS ST table, row 1, column 3.
        /// </summary>
        public string VPisST
        {
            get
            {
                if (_vPisST == null)
                {
                    _vPisST = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(9) fieldset:nth-child(1) table tr:nth-child(1) td:nth-child(3) span", prodIndx);
                }
                return _vPisST;
            }
            set
            {
                _vPisST = value;
            }
        }

        /// <summary>
        /// COFINS ST lives in row 11, right after COFINS in row 10.
        /// </summary>
        bool? _existCofinsSt = null;
        string _vBcCofinsST,
             _pCofinsST,
             _vCofinsST;

        /// <summary>
        /// True only when row 11's first-fieldset legend is exactly "COFINSST".
        /// </summary>
        public bool ExistCofinsSt
        {
            get
            {
                if (!_existCofinsSt.HasValue)
                {
                    _existCofinsSt = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(11) fieldset:nth-child(1) legend", prodIndx) == "COFINSST";
                }
                return _existCofinsSt.Value;
            }
        }
        /// <summary>
        /// Row 11 COFINS ST table, row 1, column 1.
        /// </summary>
        public string VBcCofinsST
        {
            get
            {
                if (_vBcCofinsST == null)
                {
                    _vBcCofinsST = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(11) fieldset:nth-child(1) table tr:nth-child(1) td:nth-child(1) span", prodIndx);
                }
                return _vBcCofinsST;
            }
            set
            {
                _vBcCofinsST = value;
            }
        }
        /// <summary>
        /// Row 11 COFINS ST table, row 1, column 2.
        /// </summary>
        public string PCofinsST
        {
            get
            {
                if (_pCofinsST == null)
                {
                    _pCofinsST = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(11) fieldset:nth-child(1) table tr:nth-child(1) td:nth-child(2) span", prodIndx);
                }
                return _pCofinsST;
            }
            set
            {
                _pCofinsST = value;
            }
        }
        /// <summary>
        /// Row 11 COFINS ST table, row 1, column 3.
        /// </summary>
        public string VCofinsST
        {
            get
            {
                if (_vCofinsST == null)
                {
                    _vCofinsST = QueryProductImposto(HTMLProd, "#Prod > fieldset table table tr:nth-child(11) fieldset:nth-child(1) table tr:nth-child(1) td:nth-child(3) span", prodIndx);
                }
                return _vCofinsST;
            }
            set
            {
                _vCofinsST = value;
            }
        }

        /// <summary>
        /// Caches for the import-tax cells in fieldset 3.
        /// </summary>
        string _iiBc, _iiDespAdua, _iiImpImport, _iiIOF;

        /// <summary>
        /// Reads the same fieldset 3 legend that NotExistProdIndust tests. An exact import-tax
        /// title makes this true and NotExistProdIndust true, while an IPI title makes both false.
        /// </summary>
        public bool ExistsImportacao
        {
            get
            {
                if (!_existsImportacao.HasValue)
                {
                    _existsImportacao = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(3) legend", prodIndx) == "Imposto de Importa&#65533;&#65533;o";
                }
                return _existsImportacao.Value;
            }
        }

        /// <summary>
        /// Fieldset 3, row 1, column 1, through any table inside it. Neither this getter nor the
        /// other import-tax getters checks ExistsImportacao.
        /// </summary>
        public string IiBc
        {
            get
            {
                if (_iiBc == null)
                {
                    _iiBc = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(3) tr:nth-child(1) td:nth-child(1) span", prodIndx);
                }
                return _iiBc;
            }
            set
            {
                _iiBc = value;
            }
        }

        /// <summary>
        /// Fieldset 3, row 1, column 2.
        /// </summary>
        public string IiDespAdua
        {
            get
            {
                if (_iiDespAdua == null)
                {
                    _iiDespAdua = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(3) tr:nth-child(1) td:nth-child(2) span", prodIndx);
                }
                return _iiDespAdua;
            }
            set
            {
                _iiDespAdua = value;
            }
        }

        /// <summary>
        /// Fieldset 3, row 1, column 3.
        /// </summary>
        public string IiImpImport
        {
            get
            {
                if (_iiImpImport == null)
                {
                    _iiImpImport = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(3) tr:nth-child(1) td:nth-child(3) span", prodIndx);
                }
                return _iiImpImport;
            }
            set
            {
                _iiImpImport = value;
            }
        }

        /// <summary>
        /// Fieldset 3, row 2, column 1, the only cell read from the second row.
        /// </summary>
        public string IiIOF
        {
            get
            {
                if (_iiIOF == null)
                {
                    _iiIOF = QueryProductImposto(HTMLProd, "#Prod > fieldset fieldset:nth-child(3) tr:nth-child(2) td:nth-child(1) span", prodIndx);
                }
                return _iiIOF;
            }
            set
            {
                _iiIOF = value;
            }
        }

        /// <summary>
        /// Plain storage through NumeroDaFCI, except the three row-2 getters that follow. Nothing
        /// here fills these from the page.
        /// </summary>
        public string NumItem { get; set; }

        public string ServsDescricao { get; set; }
        public string ServValor { get; set; }

        public string CodProdudo { get; set; }

        public string CodNCM { get; set; }

        public string CodCEST { get; set; }

        /// <summary>
        ///  Tag: <indEscalaRelevante>
        /// </summary>
        public string IndEscalaRelevante
        {
            // Row 2, column 1 of the product table. For prodIndx 0 the selector becomes "fieldset
            // > div > table:nth-child(3) tr:nth-child(2) td:nth-child(1) span", and the first
            // match in document order is taken.
            get
            {
                if (_indEscalaRelevante == null)
                {
                    _indEscalaRelevante = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(2) td:nth-child(1) span", prodIndx);
                }
                return _indEscalaRelevante;
            }
            set
            {
                _indEscalaRelevante = value;
            }
        }

        /// <summary>
        /// Paga: <CNPJFabricante>
        /// </summary>
        public string CnpjFabrMercadoria
        {
            // Row 2, column 2 of the product table.
            get
            {
                if (_cnpjFabrMercadoria == null)
                {
                    _cnpjFabrMercadoria = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(2) td:nth-child(2) span", prodIndx);
                }
                return _cnpjFabrMercadoria;
            }
            set
            {
                _cnpjFabrMercadoria = value;
            }
        }

        public string CodBenefUF
        {
            get
            {
                if (_codBenefUF == null)
                {
                    // Row 2, column 3 of the product table.
                    _codBenefUF = QueryProductImposto(HTMLProd, "#Prod > fieldset table tr:nth-child(2) td:nth-child(3) span", prodIndx);
                }
                return _codBenefUF;
            }
            set
            {
                _codBenefUF = value;
            }
        }

        public string CodExDaTIPI { get; set; }

        public string CFOP { get; set; }

        public string OutrasDespesasAcessorios { get; set; }
        public string ValorDoDesconto { get; set; }
        public string ValorTotalDoFrete { get; set; }
        public string ValorDoSeguro { get; set; }
        public string IndicadorDeCompDoValorTotalDaNFe { get; set; }

        public string CodigoEanComercial { get; set; }


        public string UnidadeComercial { get; set; }

        public string QuantidComercial { get; set; }


        public string CodigoEanTributavel { get; set; }

        public string UnidadeTributavel { get; set; }

        public string QuantidadeTributavel { get; set; }

        public string ValorUnitarioDeComercializacao { get; set; }

        public string ValorUnitarioDeTributacao { get; set; }

        public string NumeroDoPedidoDeCompra { get; set; }

        public string ItemdoPedidoDeCompra { get; set; }

        public string ValorAproximadoDosTributos { get; set; }

        public string NumeroDaFCI { get; set; }


        #region  Documento de Importacao

        /// <summary>
        /// Caches for the import-document grid in fieldset 4. Child combinators pin each cell to
        /// the top-level rows of that fieldset's div table.
        /// </summary>
        string _diNum,
            _diDataReg,
            _diCodExportador,
            _diUfDesembaraco,
            _diDataDesembaraco,
            _diLocalDesembaracoAduaneiro,
            _diViaTranspInternacional,
            _diValorAfrm,
            _diFormaImportIntermeciacao,
            _diCnpjAdiqEncom,
            _diSiglaUfAdiqEncom;

        /// <summary>
        /// Contains, not equality, on fieldset 4's first legend, so extra text around the title
        /// still gives true. The DI getters do not check this flag.
        /// </summary>
        public bool ExistDocumentoImportacao
        {
            get
            {
                if (!_existDocumentoImportacao.HasValue)
                {
                    _existDocumentoImportacao = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) legend", prodIndx).Contains("Documentos de Importa&#65533;&#65533;o");
                }
                return _existDocumentoImportacao.Value;
            }
        }

        /// <summary>
        /// Import-document grid. Row 1 holds DiNum, DiDataReg and DiCodExportador. Row 2 holds
        /// DiUfDesembaraco, DiDataDesembaraco and DiLocalDesembaracoAduaneiro. Row 3 holds
        /// DiViaTranspInternacional, DiValorAfrm and DiFormaImportIntermeciacao. Row 4 holds
        /// DiCnpjAdiqEncom and DiSiglaUfAdiqEncom.
        /// </summary>
        public string DiNum
        {
            get
            {
                if (_diNum == null)
                {
                    _diNum = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr:nth-child(1) td:nth-child(1) span", prodIndx);
                }

                return _diNum;
            }

            set
            {
                _diNum = value;
            }
        }

        /// <summary>
        /// Row 1, column 2 of the import-document grid.
        /// </summary>
        public string DiDataReg
        {
            get
            {
                if (_diDataReg == null)
                {
                    _diDataReg = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr:nth-child(1) td:nth-child(2) span", prodIndx);
                }

                return _diDataReg;
            }

            set
            {
                _diDataReg = value;
            }
        }

        /// <summary>
        /// Row 1, column 3 of the import-document grid.
        /// </summary>
        public string DiCodExportador
        {
            get
            {
                if (_diCodExportador == null)
                {
                    _diCodExportador = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr:nth-child(1) td:nth-child(3) span", prodIndx);
                }

                return _diCodExportador;
            }

            set
            {
                _diCodExportador = value;
            }
        }

        /// <summary>
        /// Row 2, column 1 of the import-document grid.
        /// </summary>
        public string DiUfDesembaraco
        {
            get
            {
                if (_diUfDesembaraco == null)
                {
                    _diUfDesembaraco = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr:nth-child(2) td:nth-child(1) span", prodIndx);
                }

                return _diUfDesembaraco;
            }

            set
            {
                _diUfDesembaraco = value;
            }
        }

        /// <summary>
        /// Row 2, column 2 of the import-document grid.
        /// </summary>
        public string DiDataDesembaraco
        {
            get
            {
                if (_diDataDesembaraco == null)
                {
                    _diDataDesembaraco = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr:nth-child(2) td:nth-child(2) span", prodIndx);
                }

                return _diDataDesembaraco;
            }

            set
            {
                _diDataDesembaraco = value;
            }
        }

        /// <summary>
        /// Row 2, column 3 of the import-document grid.
        /// </summary>
        public string DiLocalDesembaracoAduaneiro
        {
            get
            {
                if (_diLocalDesembaracoAduaneiro == null)
                {
                    _diLocalDesembaracoAduaneiro = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr:nth-child(2) td:nth-child(3) span", prodIndx);
                }

                return _diLocalDesembaracoAduaneiro;
            }

            set
            {
                _diLocalDesembaracoAduaneiro = value;
            }
        }

        /// <summary>
        /// Row 3, column 1 of the import-document grid.
        /// </summary>
        public string DiViaTranspInternacional
        {
            get
            {
                if (_diViaTranspInternacional == null)
                {
                    _diViaTranspInternacional = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr:nth-child(3) td:nth-child(1) span", prodIndx);
                }

                return _diViaTranspInternacional;
            }

            set
            {
                _diViaTranspInternacional = value;
            }
        }

        /// <summary>
        /// Row 3, column 2 of the import-document grid.
        /// </summary>
        public string DiValorAfrm
        {
            get
            {
                if (_diValorAfrm == null)
                {
                    _diValorAfrm = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr:nth-child(3) td:nth-child(2) span", prodIndx);
                }

                return _diValorAfrm;
            }

            set
            {
                _diValorAfrm = value;
            }
        }

        /// <summary>
        /// Row 3, column 3 of the import-document grid.
        /// </summary>
        public string DiFormaImportIntermeciacao
        {
            get
            {
                if (_diFormaImportIntermeciacao == null)
                {
                    _diFormaImportIntermeciacao = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr:nth-child(3) td:nth-child(3) span", prodIndx);
                }

                return _diFormaImportIntermeciacao;
            }

            set
            {
                _diFormaImportIntermeciacao = value;
            }
        }

        /// <summary>
        /// Row 4, column 1 of the import-document grid.
        /// </summary>
        public string DiCnpjAdiqEncom
        {
            get
            {
                if (_diCnpjAdiqEncom == null)
                {
                    _diCnpjAdiqEncom = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr:nth-child(4) td:nth-child(1) span", prodIndx);
                }

                return _diCnpjAdiqEncom;
            }

            set
            {
                _diCnpjAdiqEncom = value;
            }
        }

        /// <summary>
        /// Row 4, column 2 of the import-document grid.
        /// </summary>
        public string DiSiglaUfAdiqEncom
        {
            get
            {
                if (_diSiglaUfAdiqEncom == null)
                {
                    _diSiglaUfAdiqEncom = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr:nth-child(4) td:nth-child(2) span", prodIndx);
                }

                return _diSiglaUfAdiqEncom;
            }

            set
            {
                _diSiglaUfAdiqEncom = value;
            }
        }

        /// <summary>
        /// Caches for the addition cells, which sit in a table nested inside the import-document
        /// rows.
        /// </summary>
        string _diAdicao,
            _diAdicItem,
            _diAdicCodFabricEstrangeiro,
            _diAdicValorDesconto,
            _diAdicNumDrawback;

        /// <summary>
        /// "tr tr:nth-child(1)" matches a first row nested inside any top-level row.
        /// QueryProductImposto keeps only the first match, so only the first addition's columns 1
        /// to 5 are read: DiAdicao, DiAdicItem, DiAdicCodFabricEstrangeiro, DiAdicValorDesconto and
        /// DiAdicNumDrawback.
        /// </summary>
        public string DiAdicao
        {
            get
            {
                if (_diAdicao == null)
                {
                    _diAdicao = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr tr:nth-child(1) td:nth-child(1) span", prodIndx);
                }

                return _diAdicao;
            }

            set
            {
                _diAdicao = value;
            }
        }

        /// <summary>
        /// Column 2 of the first nested addition row.
        /// </summary>
        public string DiAdicItem
        {
            get
            {
                if (_diAdicItem == null)
                {
                    _diAdicItem = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr tr:nth-child(1) td:nth-child(2) span", prodIndx);
                }

                return _diAdicItem;
            }

            set
            {
                _diAdicItem = value;
            }
        }

        /// <summary>
        /// Column 3 of the first nested addition row.
        /// </summary>
        public string DiAdicCodFabricEstrangeiro
        {
            get
            {
                if (_diAdicCodFabricEstrangeiro == null)
                {
                    _diAdicCodFabricEstrangeiro = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr tr:nth-child(1) td:nth-child(3) span", prodIndx);
                }

                return _diAdicCodFabricEstrangeiro;
            }

            set
            {
                _diAdicCodFabricEstrangeiro = value;
            }
        }

        /// <summary>
        /// Column 4 of the first nested addition row.
        /// </summary>
        public string DiAdicValorDesconto
        {
            get
            {
                if (_diAdicValorDesconto == null)
                {
                    _diAdicValorDesconto = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr tr:nth-child(1) td:nth-child(4) span", prodIndx);
                }

                return _diAdicValorDesconto;
            }

            set
            {
                _diAdicValorDesconto = value;
            }
        }

        /// <summary>
        /// Column 5 of the first nested addition row.
        /// </summary>
        public string DiAdicNumDrawback
        {
            get
            {
                if (_diAdicNumDrawback == null)
                {
                    _diAdicNumDrawback = QueryProductImposto(HTMLProd, "#Prod > fieldset table fieldset:nth-child(4) > div > table > tbody > tr tr:nth-child(1) td:nth-child(5) span", prodIndx);
                }

                return _diAdicNumDrawback;
            }

            set
            {
                _diAdicNumDrawback = value;
            }
        }

        #endregion
        #endregion

        #region  Metodos Auxiliares
        /// <summary>
        /// Shared lookup for every lazy getter. The parameter HTMLProd shadows the property of the
        /// same name, and the getters pass the property in. The method returns the first match's
        /// text, or string.Empty, and never null, which is what lets the getters' null checks mean
        /// "not read yet".
        /// </summary>
        private string QueryProductImposto(CQ HTMLProd, string selector, int indexProd)
        {
            // The longer prefix is removed first. "#Prod > fieldset table table tr..." becomes "
            // table tr..." and "#Prod > fieldset fieldset:..." becomes " fieldset:...". Reversing
            // the two calls would leave an extra " table" on the first form. Each remainder starts
            // with a space, which becomes a descendant combinator.
            selector = selector.Replace("#Prod > fieldset table", string.Empty).Replace("#Prod > fieldset", string.Empty);

            // Worked values: prodIndx 0 gives 3, prodIndx 1 gives 5, prodIndx 2 gives 7, so
            // products sit at odd child positions starting at 3.
            int indexTableProduct = 1 + ((indexProd + 1) * 2); // o valor 1 é referente a tabela indicadora de qual situação a tabela dos produtos está startUp o 2 que é soma do valor da tabela que indica que está o campo com uma nova quebra de pagina referente a tabela cabeça.

            // Example: prodIndx 0 with NotExistRastro's selector gives "fieldset > div >
            // table:nth-child(3) tr:nth-child(7) fieldset:nth-child(1) legend".
            string selectorProd = $"fieldset > div > table:nth-child({indexTableProduct}){selector}";

            // The selector runs against the whole document, so any "fieldset > div" on the page
            // can supply the product table. Only element 0 is used below.
            var query = HTMLProd[selectorProd];


            // Returns the first element's InnerText unchanged, so the legend tests elsewhere must
            // match its exact characters. Empty text and the failing null checks both end in
            // string.Empty.
            if (query != null && query[0] != null && !string.IsNullOrEmpty(query[0].InnerText))
            {
                return query[0].InnerText;
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion
    }
}
