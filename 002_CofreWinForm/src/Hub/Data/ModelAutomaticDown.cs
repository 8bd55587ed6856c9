/*
 * Keeps a record for each file queued for automatic download, and a static settings facade that
 * reads and writes download options through ConfigHubCenter under fixed "Setting.*" keys. Most
 * settings pair a backing field with a config key and a default, and pass that field by ref to
 * ConfigHubCenter.GettingValue or SettingValue. Dates are stored as invariant-culture strings in
 * "MM/dd/yyyy hh:mm:ss tt" form and parsed back on each read. The NF-e, NFC-e, CT-e, NFS-e and SAT
 * last-download dates fall back to the general LastDt the first time they are found empty.
 * ActivateAutomaticDownload seeds all these dates before setting the flag, and RestartConfig
 * writes fixed values back for the flags, folders and layout patterns.
 */
using System;
using System.Linq;
using CofreWinForm.Hub.Helper;
using CofreWinForm.MongoDbService;

namespace CofreWinForm.Hub.Data
{
	/// <summary>
	/// One entry in the automatic download queue: where the file lives in S3, the key taken from
	/// its name, when it was queued, whether and when it was fetched, how many attempts were made,
	/// where copies were written and a free-text note.
	/// </summary>
	public class AutomaticDownloadFile
	{
		public string S3Path { get; set; }
		public string XmlKey { get; set; }
		public DateTime DtAddOn { get; set; }
		public DateTime? DtDownloadedOn { get; set; }
		public bool Downloaded { get; set; }
		public int Tries { get; set; }
		public string SavedPath1 { get; set; }
		public string SavedPath2 { get; set; }
		public string Comment { get; set; }

		/// <summary>
		/// Builds a fresh, not-yet-downloaded entry with zero tries and empty strings, so callers
		/// never see null in SavedPath1, SavedPath2 or Comment. A null dtAddOn means the entry is
		/// stamped with the local current time.
		/// </summary>
		internal static AutomaticDownloadFile CreateAutoDownFile(string s3Path, DateTime? dtAddOn = null)
		{
			// If the path cannot be parsed, XmlKey is an empty string rather than an exception.
			var xmlKey = ExtractKeyFromS3Path(s3Path);
			var autoDownFile = new AutomaticDownloadFile
			{
				S3Path = s3Path,
				XmlKey = xmlKey,
				DtAddOn = dtAddOn ?? DateTime.Now,
				DtDownloadedOn = null,
				Downloaded = false,
				Tries = 0,
				SavedPath1 = string.Empty,
				SavedPath2 = string.Empty,
				Comment = string.Empty
			};

			return autoDownFile;
		}

		/// <summary>
		/// Returns the last path segment without slashes and without ".xml", or an empty string
		/// when anything throws.
		/// </summary>
		internal static string ExtractKeyFromS3Path(string s3Path)
		{
			try
			{
				// For "folder/sub/abc.xml" the last "/" is at index 10, so Substring(10) gives
				// "/abc.xml" and the two Replace calls turn it into "abc".
				var indx = s3Path.LastIndexOf("/", StringComparison.Ordinal);
				// With no "/" at all, indx is -1 and Substring throws, which the catch turns into
				// an empty string; a null path fails the same way. Replace is case-sensitive and
				// removes every ".xml" in the segment, so "abc.XML" stays unchanged.
				return s3Path.Substring(indx).Replace("/", string.Empty).Replace(".xml", string.Empty);
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}
	}

	public static class HubDataConfig
	{
		#region Config Downloads
		private static bool? _automaticCofreDownload;
		public static bool AutomaticCofreDownload
		{
			get
			{
				// Off unless a value has been stored.
				return ConfigHubCenter.GettingValue("Setting.AutomaticDownload", ref _automaticCofreDownload, false);
			}
			set
			{
				// Any write, on or off, also moves the general last-download date back to one
				// minute before now.
				ConfigHubCenter.SettingValue("Setting.AutomaticDownload", value, ref _automaticCofreDownload);
				AutoDownloadLastDt = DateTime.Now.AddMinutes(-1);
			}
		}

		private static bool? _automaticDanfe;
		public static bool AutomaticDanfe
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.AutomaticDanfe", ref _automaticDanfe, false);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.AutomaticDanfe", value, ref _automaticDanfe);
			}
		}

		/// <summary>
		/// Start date kept under its own key; when nothing is stored, the getter writes a value and
		/// then reads it again.
		/// </summary>
		public static DateTime AutoDownloadGetBackDt
		{
			get
			{
				var dtStr = string.Empty;
				// The local string means each read goes back to ConfigHubCenter instead of keeping
				// a parsed copy in this class.
				ConfigHubCenter.GettingValue("Setting.AutomaticDownload.AutoDownloadGetBackDt", ref dtStr, "");
				if (string.IsNullOrEmpty(dtStr))
				{
					// This write is what lets the nested read on the next line see a non-empty
					// value and return by the parsing path.
					AutoDownloadGetBackDt = DateTime.Now.AddMinutes(-1);
					dtStr = AutoDownloadGetBackDt.ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture);
				}

				// Values written by these setters carry AM or PM and are parsed with the invariant
				// culture, so "hh" 02 with "PM" becomes 14:00. Any other string is parsed with the
				// current culture.
				if (dtStr.Contains("AM") || dtStr.Contains("PM"))
					return Convert.ToDateTime(dtStr, System.Globalization.CultureInfo.InvariantCulture);
				
				return Convert.ToDateTime(dtStr);
			}
			set
			{
				var str = string.Empty;
				// The 12-hour "hh" plus "tt" format is what the getters rely on to choose
				// invariant parsing. Fractions of a second are dropped, and the local str only
				// satisfies the ref parameter.
				ConfigHubCenter.SettingValue("Setting.AutomaticDownload.AutoDownloadGetBackDt", value.ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture), ref str);
			}
		}

		/// <summary>
		/// General last-download date, which the per-type dates copy when they have none of their
		/// own.
		/// </summary>
		public static DateTime AutoDownloadLastDt
		{
			get
			{
				var dtStr = string.Empty;
				// When the key yields nothing, the default handed over is one minute before now,
				// in the same format the setter writes.
				ConfigHubCenter.GettingValue("Setting.AutomaticDownload.LastDt", ref dtStr, DateTime.Now.AddMinutes(-1).ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture));
				if (dtStr.Contains("AM") || dtStr.Contains("PM"))
					return Convert.ToDateTime(dtStr, System.Globalization.CultureInfo.InvariantCulture);
				
				return Convert.ToDateTime(dtStr);
			}
			set
			{
				var str = string.Empty;
				ConfigHubCenter.SettingValue("Setting.AutomaticDownload.LastDt", value.ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture), ref str);
			}
		}

		/// <summary>
		/// NF-e last-download date. When it is empty, ReturnDateAutomaticDownload copies the
		/// general date under this key and returns that string to parse.
		/// </summary>
		public static DateTime AutoDownloadLastDtNfe
		{
			get
			{
				var dtStr = string.Empty;
				ConfigHubCenter.GettingValue("Setting.AutomaticDownload.LastDtNfe", ref dtStr, string.Empty);
				if (string.IsNullOrEmpty(dtStr))
				{
					dtStr = ReturnDateAutomaticDownload(EnumXmlType.NFe);
				}

				if (dtStr.Contains("AM") || dtStr.Contains("PM"))
					return Convert.ToDateTime(dtStr, System.Globalization.CultureInfo.InvariantCulture);
				
				return Convert.ToDateTime(dtStr);
			}
			set
			{
				var str = string.Empty;
				ConfigHubCenter.SettingValue("Setting.AutomaticDownload.LastDtNfe", value.ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture), ref str);
			}
		}

		/// <summary>
		/// NFC-e counterpart of AutoDownloadLastDtNfe, seeded from the general date in the same
		/// way.
		/// </summary>
		public static DateTime AutoDownloadLastDtNfce
		{
			get
			{
				var dtStr = string.Empty;
				ConfigHubCenter.GettingValue("Setting.AutomaticDownload.LastDtNfce", ref dtStr, string.Empty);
				if (string.IsNullOrEmpty(dtStr))
				{
					dtStr = ReturnDateAutomaticDownload(EnumXmlType.NFCe);
				}
				if (dtStr.Contains("AM") || dtStr.Contains("PM"))
					return Convert.ToDateTime(dtStr, System.Globalization.CultureInfo.InvariantCulture);
				
				return Convert.ToDateTime(dtStr);
			}
			set
			{
				var str = string.Empty;
				ConfigHubCenter.SettingValue("Setting.AutomaticDownload.LastDtNfce", value.ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture), ref str);
			}
		}

		/// <summary>
		/// CT-e counterpart, seeded from the general date when empty.
		/// </summary>
		public static DateTime AutoDownloadLastDtCte
		{
			get
			{
				var dtStr = string.Empty;
				ConfigHubCenter.GettingValue("Setting.AutomaticDownload.LastDtCte", ref dtStr, string.Empty);
				if (string.IsNullOrEmpty(dtStr))
				{
					dtStr = ReturnDateAutomaticDownload(EnumXmlType.CTe);
				}
				if (dtStr.Contains("AM") || dtStr.Contains("PM"))
					return Convert.ToDateTime(dtStr, System.Globalization.CultureInfo.InvariantCulture);
				
				return Convert.ToDateTime(dtStr);
			}
			set
			{
				var str = string.Empty;
				ConfigHubCenter.SettingValue("Setting.AutomaticDownload.LastDtCte", value.ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture), ref str);
			}
		}

		/// <summary>
		/// NFS-e counterpart, seeded from the general date when empty.
		/// </summary>
		public static DateTime AutoDownloadLastDtNfse
		{
			get
			{
				var dtStr = string.Empty;
				ConfigHubCenter.GettingValue("Setting.AutomaticDownload.LastDtNfse", ref dtStr, string.Empty);
				if (string.IsNullOrEmpty(dtStr))
				{
					dtStr = ReturnDateAutomaticDownload(EnumXmlType.NFSe);
				}
				if (dtStr.Contains("AM") || dtStr.Contains("PM"))
					return Convert.ToDateTime(dtStr, System.Globalization.CultureInfo.InvariantCulture);
				
				return Convert.ToDateTime(dtStr);
			}
			set
			{
				var str = string.Empty;
				ConfigHubCenter.SettingValue("Setting.AutomaticDownload.LastDtNfse", value.ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture), ref str);
			}
		}

		/// <summary>
		/// SAT counterpart; it is seeded through EnumXmlType.CFe.
		/// </summary>
		public static DateTime AutoDownloadLastDtSat
		{
			get
			{
				var dtStr = string.Empty;
				ConfigHubCenter.GettingValue("Setting.AutomaticDownload.LastDtSat", ref dtStr, string.Empty);
				if (string.IsNullOrEmpty(dtStr))
				{
					dtStr = ReturnDateAutomaticDownload(EnumXmlType.CFe);
				}
				if (dtStr.Contains("AM") || dtStr.Contains("PM"))
					return Convert.ToDateTime(dtStr, System.Globalization.CultureInfo.InvariantCulture);
				
				return Convert.ToDateTime(dtStr);
			}
			set
			{
				var str = string.Empty;
				ConfigHubCenter.SettingValue("Setting.AutomaticDownload.LastDtSat", value.ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture), ref str);
			}
		}

		/// <summary>
		/// Reads and parses the general LastDt, stores it through the matching per-type setter, and
		/// returns the raw string so the calling getter can parse it with its own AM/PM rule.
		/// </summary>
		private static string ReturnDateAutomaticDownload(EnumXmlType type)
		{
			var dtStr = string.Empty;
			ConfigHubCenter.GettingValue("Setting.AutomaticDownload.LastDt", ref dtStr, DateTime.Now.AddMinutes(-1).ToString("MM/dd/yyyy hh:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture));
			var dt = dtStr.Contains("AM") || dtStr.Contains("PM") ? Convert.ToDateTime(dtStr, System.Globalization.CultureInfo.InvariantCulture) : Convert.ToDateTime(dtStr);

			// An EnumXmlType value with no case here stores nothing, so every later read of that
			// type would fall back to the general date again.
			switch (type)
			{
			case EnumXmlType.NFe:
				AutoDownloadLastDtNfe = dt;
				break;
			case EnumXmlType.CTe:
				AutoDownloadLastDtCte = dt;
				break;
			case EnumXmlType.NFSe:
				AutoDownloadLastDtNfse = dt;
				break;
			case EnumXmlType.NFCe:
				AutoDownloadLastDtNfce = dt;
				break;
			case EnumXmlType.CFe:
				AutoDownloadLastDtSat = dt;
				break;
			}
			return dtStr;
		}

		private static bool? _downloadNfe;
		/// <summary>
		/// Download Nfe
		/// </summary>
		public static bool DownloadNfe
		{
			get
			{
				// On unless a value has been stored; each download flag below follows the same
				// pattern with its own key and default.
				return ConfigHubCenter.GettingValue("Setting.DownloadNfe", ref _downloadNfe, true);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadNfe", value, ref _downloadNfe);
			}
		}

		private static bool? _downloadNfeEmit;
		/// <summary>
		/// Download Nfe /CNPJ Emitente
		/// </summary>
		public static bool DownloadNfeEmit
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DownloadNfeEmit", ref _downloadNfeEmit, true);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadNfeEmit", value, ref _downloadNfeEmit);
			}
		}

		private static bool? _downloadNfeDest;
		/// <summary>
		/// Download Nfe/ CNPJ Destinatario
		/// </summary>
		public static bool DownloadNfeDest
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DownloadNfeDest", ref _downloadNfeDest, true);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadNfeDest", value, ref _downloadNfeDest);
			}
		}

		private static bool? _downloadCte;
		/// <summary>
		/// Download Cte/CTE
		/// </summary>
		public static bool DownloadCte
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DownloadCte", ref _downloadCte, true);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadCte", value, ref _downloadCte);
			}
		}

		private static bool? _downloadCteEmit;
		/// <summary>
		/// Download Cte/CTE/Emitente
		/// </summary>
		public static bool DownloadCteEmit
		{
			get
			{
				// Unlike most download flags, this one and the other two CT-e flags with a false
				// default stay off until set.
				return ConfigHubCenter.GettingValue("Setting.DownloadCteEmit", ref _downloadCteEmit, false);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadCteEmit", value, ref _downloadCteEmit);
			}
		}

		private static bool? _downloadCteDest;
		/// <summary>
		/// Download Cte/CTE/Destinatario
		/// </summary>
		public static bool DownloadCteDest
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DownloadCteDest", ref _downloadCteDest, false);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadCteDest", value, ref _downloadCteDest);
			}
		}

		private static bool? _downloadCteTom;
		/// <summary>
		/// Download Cte/CTE/Tomador
		/// </summary>
		public static bool DownloadCteTom
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DownloadCteTom", ref _downloadCteTom, true);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadCteTom", value, ref _downloadCteTom);
			}
		}

		private static bool? _downloadCteRem;
		/// <summary>
		/// Download Cte/CTE/Expedidor e Recebedor
		/// </summary>
		public static bool DownloadCteRem
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DownloadCteRem", ref _downloadCteRem, false);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadCteRem", value, ref _downloadCteRem);
			}
		}

		private static bool? _downloadCfe;
		public static bool DownloadCfe
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DownloadCfe", ref _downloadCfe, true);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadCfe", value, ref _downloadCfe);
			}
		}

		private static bool? _downloadNfce;
		/// <summary>
		/// Download Nfce
		/// </summary>
		public static bool DownloadNfce
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DownloadNfce", ref _downloadNfce, true);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadNfce", value, ref _downloadNfce);
			}
		}

		private static bool? _downloadNfse;
		public static bool DownloadNfse
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DownloadNfse", ref _downloadNfse, true);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadNfse", value, ref _downloadNfse);
			}
		}

		private static bool? _downloadNfseSp;
		public static bool DownloadNfseSp
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DownloadNfseSp", ref _downloadNfseSp, false);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadNfseSp", value, ref _downloadNfseSp);
			}
		}

		private static bool? _downloadEvents;
		/// <summary>
		/// Download Event
		/// </summary>
		public static bool DownloadEvents
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DownloadEvents", ref _downloadEvents, true);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DownloadEvents", value, ref _downloadEvents);
			}
		}

		private static string _orgNfe;
		/// <summary>
		/// Backslash-separated layout pattern for NF-e files. RestartConfig writes this same
		/// default back.
		/// </summary>
		private static string _orgNfeDefault = "\\CnpjControle\\EntradaSaida\\AnoEmissao\\MesEmissao";
		/// <summary>
		/// "\CNPJ Controle\Entrada Saida\Ano Emissao\Mes Emissao"
		/// </summary>
		public static string OrgNfe
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.OrganizationNfe", ref _orgNfe, _orgNfeDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.OrganizationNfe", value, ref _orgNfe);
			}
		}

		private static string _orgNFeCpf;
		/// <summary>
		/// Layout pattern for the CPF variant of NF-e; it has one more level than the default NF-e
		/// pattern.
		/// </summary>
		private static string _orgNFeCpfDefault = "\\CnpjControle\\EntradaSaida\\IEemit\\AnoEmissao\\MesEmissao";
		/// <summary>
		/// "\CNPJ Controle\Entrada Saida\IE emit\Ano Emissao\Mes Emissao"
		/// </summary>
		public static string OrgNFeCpf
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.OrganizationNFeCpf", ref _orgNFeCpf, _orgNFeCpfDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.OrganizationNFeCpf", value, ref _orgNFeCpf);
			}
		}

		private static string _orgCte;
		private static string _orgCteDefault = "\\CnpjControle\\CNPJTom\\AnoEmissao\\MesEmissao";
		/// <summary>
		/// "\CNPJ Controle\CNPJ tom\Ano Emissao\Mes Emissao"
		/// </summary>
		public static string OrgCte
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.OrganizationCte", ref _orgCte, _orgCteDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.OrganizationCte", value, ref _orgCte);
			}
		}

		private static string _orgCfe;
		/// <summary>
		/// SAT pattern; it ends with a level after the month.
		/// </summary>
		private static string _orgCfeDefault = "\\CnpjControle\\CNPJEmit\\AnoEmissao\\MesEmissao\\SerieSat";
		public static string OrgCfe
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.OrganizationCfe", ref _orgCfe, _orgCfeDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.OrganizationCfe", value, ref _orgCfe);
			}
		}

		private static string _orgNfce;
		private static string _orgNfceDefault = "\\CnpjControle\\CNPJEmit\\EntradaSaida\\AnoEmissao\\MesEmissao";
		/// <summary>
		/// "\CNPJ Controle\CNPJ Emit\Entrada Saida\Ano Emissao\Mes Emissao";
		/// </summary>
		public static string OrgNfce
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.OrganizationNfce", ref _orgNfce, _orgNfceDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.OrganizationNfce", value, ref _orgNfce);
			}
		}

		private static string _orgNfsePrestado;
		private static string _orgNfsePrestDefault = "\\CnpjControle\\ServPre\\AnoEmissao\\MesEmissao";
		public static string OrgNfsePrestado
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.OrganizationNfsePrestado", ref _orgNfsePrestado, _orgNfsePrestDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.OrganizationNfsePrestado", value, ref _orgNfsePrestado);
			}
		}

		private static string _orgNfseTomado;
		private static string _orgNfseTomDefault = "\\CnpjControle\\ServTom\\AnoEmissao\\MesEmissao";
		public static string OrgNfseTomado
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.OrganizationNfseTomado", ref _orgNfseTomado, _orgNfseTomDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.OrganizationNfseTomado", value, ref _orgNfseTomado);
			}
		}

		private static string _orgEvent;
		/// <summary>
		/// Event pattern; its last level is XmlKeyRef.
		/// </summary>
		private static string _orgEventDefault = "\\CnpjControle\\AnoEmissao\\MesEmissao\\XmlKeyRef";
		/// <summary>
		/// "CNPJ Controle\Ano Emissao\Mes Emissao\XmlKeyRef";
		/// </summary>
		public static string OrgEvent
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.OrganizationEvent", ref _orgEvent, _orgEventDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.OrganizationEvent", value, ref _orgEvent);
			}
		}

		/// <summary>
		/// Root for every default folder below. Static initializers run in declaration order, so
		/// this must stay above the path defaults; declared later, it would still be null and the
		/// defaults would lose their root.
		/// </summary>
		private static readonly string _userFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\HUB IXVETEC";

		private static string _pathNfe;
		private static readonly string _pathNfeDefault = _userFolder + "\\XML\\NF-es";
		public static string PathNfe
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DirNfe", ref _pathNfe, _pathNfeDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DirNfe", value, ref _pathNfe);
			}
		}

		private static string _pathDanfeNfe;
		/// <summary>
		/// Default DANFE folder. RestartConfig does not reset it, and ValidatePathsToSave does not
		/// check it.
		/// </summary>
		private static readonly string _pathDanfeNfeDefault = _userFolder + "\\DANFES";
		public static string PathDanfeNfe
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DirDanfeNfe", ref _pathDanfeNfe, _pathDanfeNfeDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DirDanfeNfe", value, ref _pathDanfeNfe);
			}
		}

		private static string _pathCte;
		private static readonly string _pathCteDefault = _userFolder + "\\XML\\CT-es";
		public static string PathCte
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DirCte", ref _pathCte, _pathCteDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DirCte", value, ref _pathCte);
			}
		}

		private static string _pathDacteCte;
		private static readonly string _pathDacteCteDefault = _userFolder + "\\DACTES";
		public static string PathDacteCte
		{
			get
			{
				// The stored key reads "DirDanfeCte" although the property is PathDacteCte;
				// renaming the key would orphan values already saved.
				return ConfigHubCenter.GettingValue("Setting.DirDanfeCte", ref _pathDacteCte, _pathDacteCteDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DirDanfeCte", value, ref _pathDacteCte);
			}
		}

		private static string _pathCfe;
		private static readonly string _pathCfeDefault = _userFolder + "\\XML\\SAT";

		public static string PathCfe
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DirCfe", ref _pathCfe, _pathCfeDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DirCfe", value, ref _pathCfe);
			}
		}

		private static string _pathNfce;
		private static readonly string _pathNfceDefault = _userFolder + "\\XML\\NFC-es";
		public static string PathNfce
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DirNfce", ref _pathNfce, _pathNfceDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DirNfce", value, ref _pathNfce);
			}
		}

		private static string _pathDanfeNfce;
		private static readonly string _pathDanfeNfceDefault = _userFolder + "\\DANFES NFC-e";
		public static string PathDanfeNfce
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DirDanfeNfce", ref _pathDanfeNfce, _pathDanfeNfceDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DirDanfeNfce", value, ref _pathDanfeNfce);
			}
		}

		private static string _pathNfse;
		private static readonly string _pathNfseDefault = _userFolder + "\\XML\\NFS-es";
		public static string PathNfse
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.DirNfse", ref _pathNfse, _pathNfseDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DirNfse", value, ref _pathNfse);
			}
		}

		private static string _pathEvent;
		private static readonly string _pathEventDefault = _userFolder + "\\XML\\Eventos";
		public static string PathEvent
		{
			get
			{
				// Event folder stored under "Setting.DirNFSe"; keep the key as it is, or saved
				// values will not be found.
				return ConfigHubCenter.GettingValue("Setting.DirNFSe", ref _pathEvent, _pathEventDefault);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.DirNFSe", value, ref _pathEvent);
			}
		}

		private static string _appType;
		public static string AppType
		{
			get
			{
				// Uses a different ConfigHubCenter helper from the other settings, with "HubNfe"
				// as the fallback.
				return ConfigHubCenter.GettingValueAndSetIfEmpty("Setting.AppType", ref _appType, "HubNfe");
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.AppType", value, ref _appType);
			}
		}

		private static bool? _renameFileByXmlNumber;
		public static bool RenameFileByXmlNumber
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.RenameFileByXmlNumber", ref _renameFileByXmlNumber, false);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.RenameFileByXmlNumber", value, ref _renameFileByXmlNumber);
			}
		}

		private static string _strListCnpjCertificateHub;
		/// <summary>
		/// Raw form of ListCnpjCertificateHub: entries separated by ";" with a trailing ";".
		/// </summary>
		private static string StrListCnpjCertificateHub
		{
			get
			{
				return ConfigHubCenter.GettingValue("Setting.StrListCnpjCertificateHub", ref _strListCnpjCertificateHub, string.Empty);
			}
			set
			{
				ConfigHubCenter.SettingValue("Setting.StrListCnpjCertificateHub", value, ref _strListCnpjCertificateHub);
			}
		}

		/// <summary>
		/// Public cache for the parsed list. Once filled, it is not refreshed from the store, and
		/// changes made to it are written back only through the ListCnpjCertificateHub setter.
		/// </summary>
		public static System.Collections.Generic.List<string> _listCnpjCertificateHub;
		public static System.Collections.Generic.List<string> ListCnpjCertificateHub
		{
			get
			{
				// Split keeps empty parts, so "a;b;" gives "a", "b" and "" (three items), and an
				// empty stored string gives a list holding one empty string, not an empty list.
				return _listCnpjCertificateHub ?? (_listCnpjCertificateHub = StrListCnpjCertificateHub.Split(';').ToList());
			}
			set
			{
				// A null value is replaced by an empty list, which is then saved as an empty
				// string.
				if (value == null)
				{
					value = new System.Collections.Generic.List<string>();
				}
				_listCnpjCertificateHub = value;
				
				// Appends ";" after every item, so "a" and "b" are saved as "a;b;".
				StrListCnpjCertificateHub = value.Aggregate(string.Empty, (current, item) => current + (item + ";"));
			}
		}
		#endregion Config Downloads

		/// <summary>
		/// Reinicia as configurações padrão
		/// </summary>
		public static void RestartConfig()
		{
			// Leaves AutomaticCofreDownload, AutomaticDanfe, the DANFE and DACTE folders, AppType,
			// the CNPJ list and every stored date untouched.
			RenameFileByXmlNumber = false;

			DownloadEvents = true;
			DownloadNfe = true;
			DownloadNfeEmit = true;
			DownloadNfeDest = true;
			DownloadCte = true;
			DownloadCteEmit = false;
			DownloadCteDest = false;
			DownloadCteRem = true;
			DownloadCteTom = true;
			DownloadNfce = true;
			DownloadCfe = true;
			DownloadNfse = true;
			DownloadNfseSp = false;

			// Each pair resets a folder and its layout pattern to the defaults declared with the
			// properties.
			PathNfe = _pathNfeDefault;
			OrgNfe = _orgNfeDefault;
			OrgNFeCpf = _orgNFeCpfDefault;
			PathCte = _pathCteDefault;
			OrgCte = _orgCteDefault;
			PathNfce = _pathNfceDefault;
			OrgNfce = _orgNfceDefault;
			PathCfe = _pathCfeDefault;
			OrgCfe = _orgCfeDefault;
			PathNfse = _pathNfseDefault;
			OrgNfsePrestado = _orgNfsePrestDefault;
			OrgNfseTomado = _orgNfseTomDefault;
			PathEvent = _pathEventDefault;
			OrgEvent = _orgEventDefault;
		}
		
		/// <summary>
		/// Checks the six XML folders in this order and returns false at the first one that fails,
		/// without checking the rest.
		/// </summary>
		public static bool ValidatePathsToSave()
		{
			if (!Utility.HasWritePermissionOnDir(PathNfe))
				return false;
			if (!Utility.HasWritePermissionOnDir(PathCte))
				return false;
			if (!Utility.HasWritePermissionOnDir(PathCfe))
				return false;
			if (!Utility.HasWritePermissionOnDir(PathNfce))
				return false;
			if (!Utility.HasWritePermissionOnDir(PathNfse))
				return false;
			if (!Utility.HasWritePermissionOnDir(PathEvent))
				return false;

			return true;
		}

		/// <summary>
		/// Only a switch from off to on reseeds the dates, so the next run starts from about now
		/// rather than from an old stored date.
		/// </summary>
		public static void ActivateAutomaticDownload(bool activate)
		{
			if (activate && !AutomaticCofreDownload)
			{
				// Each per-type date is then copied from the re-read general value. Because that
				// value went through the string format, all five dates share its whole-second
				// precision.
				AutoDownloadLastDt = DateTime.Now.AddMinutes(-1);
				AutoDownloadLastDtNfe = AutoDownloadLastDt;
				AutoDownloadLastDtNfse = AutoDownloadLastDt;
				AutoDownloadLastDtNfce = AutoDownloadLastDt;
				AutoDownloadLastDtSat = AutoDownloadLastDt;
				AutoDownloadLastDtCte = AutoDownloadLastDt;
			}
			// Also runs when the flag does not change. Its setter moves the general LastDt again,
			// to a moment slightly after the per-type dates seeded above.
			AutomaticCofreDownload = activate;
		}
	}
}
