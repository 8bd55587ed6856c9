/*
 * Saves a received XML string to disk under a folder tree chosen by its document type and a
 * configured organization pattern, and appends lines to a monthly log file. The constructor
 * classifies the XML with XmlHelper.IsXmlValid and fills an IXmlNFeDownload with the matching
 * XmlNfe parser. The resulting type, parsed object and key are the state every path and file-name
 * method reads. SaveXmlOnFolder repeats SaveXmlOrganized until it succeeds. That method joins the
 * base folder for the type with the subfolders from MountingSavePath, picks a file name, and
 * writes only when the file is not already there. Logging is static and independent of any
 * instance.
 */
using System;
using System.IO;
using System.Threading;
using CofreWinForm.DownloadCenter;
using CofreWinForm.Hub.Data;
using Utilities;
using Utilities.Encrypt;
using XmlLib.Helper;
using XmlLib.Interfaces;
using XmlLib.NFe;
using EnumXmlType = XmlLib.EnumXmlType;
using IXmlMongoDB = XmlLib.IXmlMongoDB;

namespace CofreWinForm.Hub.Helper;

public class SaveOnFolderHelper
{
    private static string AppDataPath => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

    /// <summary>
    /// Recomputed on every access from the current month and year, so the log rolls to a new file
    /// each month; the month is not zero-padded, so March gives "_3-".
    /// </summary>
    private static string PathLogDownloadAutomatic => AppDataPath + string.Format("\\IXVETEC\\Cofre\\DownloadCenter\\LogHubAutomatic_{0}-{1}.txt", DateTime.Now.Month, DateTime.Now.Year);

    private string XmlStr { get; set; }

    private IXmlMongoDB XmlMongo { get; set; }

    public EnumXmlType XmlType { get; set; }

    private IXmlNFeDownload XmlDownload { get; set; }

    private string XmlKey { get; set; }

    private string CnpjControle { get; set; }

    /// <summary>
    /// All parsing happens here, so the save methods rely on XmlType, XmlMongo, XmlDownload and
    /// XmlKey already being set.
    /// </summary>
    public SaveOnFolderHelper(string xmlStr, string cnpjControle)
    {
        XmlStr = xmlStr;
        CnpjControle = cnpjControle;

        IXmlNFeDownload xmlDownload = new DownloadXml();

        string cert = null;
        IXmlMongoDB xmlMongo = null;
        var xmlType = default(EnumXmlType);
        // The return value of IsXmlValid is ignored; only its outputs (cert, parsed Mongo object
        // and type) are used.
        XmlHelper.IsXmlValid(XmlStr, out cert, out xmlMongo, out xmlType);

        // Types not matched below keep the empty DownloadXml created above.
        switch (xmlType)
        {
            case EnumXmlType.NFe:
            case EnumXmlType.NFCe:
                XmlNfe.GetXmlNfe(XmlStr, xmlType, ref cert, ref xmlDownload);
                break;

            case EnumXmlType.CTe:
                XmlNfe.GetXmlCte(XmlStr, ref cert, ref xmlDownload);
                break;

            case EnumXmlType.CFe:
                XmlNfe.GetXmlCfe(XmlStr, ref cert, ref xmlDownload);
                break;

            case EnumXmlType.NFSe:
                // NFSe is the only case that replaces the download object outright, with one
                // converted from the parsed Mongo data.
                xmlDownload = XmlNfe.convertNfseInXmlNFeDownload(xmlMongo, out cert, xmlDownload);
                break;

            case EnumXmlType.Event:
                XmlNfe.GetEvent(xmlMongo, ref xmlDownload);
                break;
        }

        XmlMongo = xmlMongo;
        XmlType = xmlType;
        XmlDownload = xmlDownload;
        // XmlKey becomes null if the download object is null, and the file names built from it
        // then lack a key.
        XmlKey = XmlDownload?.XmlKey;
    }

    /// <summary>
    /// Retries every 4 seconds until SaveXmlOrganized reports success, so an error that keeps
    /// recurring blocks the calling thread indefinitely. It returns the full file path, while
    /// savedPath receives only the folder.
    /// </summary>
    public string SaveXmlOnFolder(out string savedPath)
    {
        while (true)
            if (SaveXmlOrganized(out savedPath, out var savedFilePath))
                return savedFilePath;
            else
                Thread.Sleep(4000);
    }

    private bool SaveXmlOrganized(out string pathSave, out string savedFilePath)
    {
        // An unknown type counts as success with empty paths and nothing written, which is what
        // lets the retry loop end for such XML.
        if (XmlType == EnumXmlType.NotKnowed)
        {
            pathSave = string.Empty;
            savedFilePath = string.Empty;
            return true;
        }

        pathSave = string.Empty;
        savedFilePath = string.Empty;

        try
        {
            // The base folder for the type plus the organization subfolders, with the trailing
            // leading/trailing whitespace trimmed.
            pathSave = GetPathToSave().Trim();
            var fileName = GetFileName();

            if (!Directory.Exists(pathSave)) Directory.CreateDirectory(pathSave);

            // VERIFICAR SE JÁ EXISTE
            fileName = VerifyExistFile(pathSave, fileName);

            // FULL PATH TO SAVE
            savedFilePath = pathSave + fileName;

            // An existing file is treated as already saved and is never overwritten.
            if (File.Exists(savedFilePath))
                return true;

            File.WriteAllText(savedFilePath, XmlStr);
        }
        catch (Exception e)
        {
            // Any failure is only printed and reported as false, which makes SaveXmlOnFolder wait
            // and try again.
            Console.WriteLine(e);
            return false;
        }

        return true;
    }

    private string GetPathToSave()
    {
        return GetMainPathToSave() + MountingSavePath();
    }

    /// <summary>
    /// Types not listed get an empty base path, so the subfolders are joined onto an empty prefix.
    /// </summary>
    private string GetMainPathToSave()
    {
        var str = string.Empty;
        switch (XmlType)
        {
            case EnumXmlType.NFe:
                str = HubDataConfig.PathNfe;
                break;
            case EnumXmlType.CTe:
                str = HubDataConfig.PathCte;
                break;
            case EnumXmlType.NFSe:
                str = HubDataConfig.PathNfse;
                break;
            case EnumXmlType.NFCe:
                str = HubDataConfig.PathNfce;
                break;
            case EnumXmlType.CFe:
                str = HubDataConfig.PathCfe;
                break;
            case EnumXmlType.Event:
                str = HubDataConfig.PathEvent;
                break;
        }

        return str;
    }

    /// <summary>
    /// When renaming by number is on, NFe, NFCe, NFSe and CFe use the document number; CTe and
    /// events always use the key. The leading backslash is there because the name is appended
    /// straight to the folder path.
    /// </summary>
    private string GetFileName()
    {
        if (HubDataConfig.RenameFileByXmlNumber && XmlType is not (EnumXmlType.CTe or EnumXmlType.Event))
            return "\\" + XmlDownload.NumNFe + ".xml";

        return "\\" + XmlKey + ".xml";
    }

    /// <summary>
    /// Turns the organization pattern, a backslash-separated list of segment names, into
    /// subfolders. Known keywords are resolved here, and any other segment is read as a property of
    /// the concrete download object by reflection. For an NFe whose CnpjDest equals the control
    /// CNPJ, the pattern "CnpjControle\EntradaSaida" yields "\&lt;control CNPJ&gt;\Entrada".
    /// </summary>
    private string MountingSavePath()
    {
        var organizationStr = GetOrganizationStr();

        // An 11-character control document with an NFe type switches to the separate NFe pattern
        // kept for that case.
        if (CnpjControle?.Length == 11 && XmlMongo.XmlType == EnumXmlType.NFe)
            organizationStr = HubDataConfig.OrgNFeCpf;

        // No pattern, or one containing "SemAgrupamento", puts the file directly under the base
        // folder.
        if (string.IsNullOrEmpty(organizationStr) || organizationStr.Contains("SemAgrupamento"))
            return "\\";

        var path = new System.Text.StringBuilder();
        var type = XmlDownload.GetType();
        // Empty pieces from leading or doubled backslashes are skipped by the check below.
        var array = organizationStr.Split(new char[] { '\\' });

        foreach (var segment in array)
            if (!string.IsNullOrEmpty(segment))
            {
                if (segment == "CnpjControle")
                {
                    path.Append("\\" + CnpjControle);
                }
                else if (segment == "ServPre")
                {
                    path.Append("\\Servico Prestado");
                }
                else if (segment == "ServTom")
                {
                    path.Append("\\Servico Tomado");
                }
                else if (segment == "EntradaSaida")
                {
                    // ENTRADA/SAIDA/PRESTADO/TOMADO
                    string str;

                    // CTE
                    if (XmlType == EnumXmlType.CTe)
                    {
                        // CTe defaults to "Saida"; the remetente test runs after the tomador test,
                        // so "Rem" wins when the control CNPJ is both.
                        str = "Saida";

                        if (XmlMongo.CnpjTom == CnpjControle)
                            str = "Tom";

                        if (XmlMongo.CnpjRem == CnpjControle)
                            str = "Rem";
                    }
                    else if (XmlType == EnumXmlType.NFSe)
                    {
                        // ENTRADA/SAIDA/PRESTADO/TOMADO
                        str = "Saida";

                        // NFSE
                        if (XmlMongo.CnpjEmit == CnpjControle)
                            str = "Prestado";

                        // Checked after the emitter, so "Tomado" wins when the control CNPJ is on
                        // both sides.
                        if (XmlMongo.CnpjDest == CnpjControle)
                            str = "Tomado";
                    }
                    else
                    {
                        // ELSE
                        str = "Saida";

                        // NFE/NFCE
                        if (XmlMongo.CnpjEmit == CnpjControle)
                            str = "Saida";

                        // The emitter test gives the same "Saida" as the default; only a recipient
                        // match changes the folder, to "Entrada".
                        if (XmlMongo.CnpjDest == CnpjControle)
                            str = "Entrada";
                    }

                    path.Append("\\" + str);
                }
                else if (segment == "CnpjParticipante")
                {
                    // CFe and NFCe group by recipient, or by the type name such as "NFCe" when the
                    // document has no recipient CNPJ.
                    if (XmlType == EnumXmlType.CFe || XmlType == EnumXmlType.NFCe)
                    {
                        var cnpjDest = string.IsNullOrEmpty(XmlMongo.CnpjDest)
                            ? $"{XmlType}"
                            : XmlMongo.CnpjDest;
                        path.Append("\\" + cnpjDest);
                        continue;
                    }

                    // For CTe the tomador, then the remetente, is used when it is not the control
                    // CNPJ; otherwise it falls through to the emitter/recipient rule below.
                    if (XmlType == EnumXmlType.CTe)
                    {
                        if (!string.IsNullOrEmpty(XmlMongo.CnpjTom) &&
                            XmlMongo.CnpjTom != CnpjControle)
                        {
                            path.Append("\\" + XmlMongo.CnpjTom);
                            continue;
                        }

                        if (!string.IsNullOrEmpty(XmlMongo.CnpjRem) &&
                            XmlMongo.CnpjRem != CnpjControle)
                        {
                            path.Append("\\" + XmlMongo.CnpjRem);
                            continue;
                        }
                    }

                    // The counterpart is the first of emitter or recipient that differs from the
                    // control CNPJ; if both are empty or equal to it, the control CNPJ itself is
                    // used.
                    if (!string.IsNullOrEmpty(XmlMongo.CnpjEmit) && XmlMongo.CnpjEmit != CnpjControle)
                        path.Append("\\" + XmlMongo.CnpjEmit);
                    else if (!string.IsNullOrEmpty(XmlMongo.CnpjDest) && XmlMongo.CnpjDest != CnpjControle)
                        path.Append("\\" + XmlMongo.CnpjDest);
                    else
                        path.Append("\\" + CnpjControle);
                }
                else
                {
                    // The "SerieSat" segment is read from the SerieNFe property.
                    var nameProperty = string.Empty;
                    if (segment == "SerieSat")
                        nameProperty = "SerieNFe";

                    var property = type.GetProperty(!string.IsNullOrEmpty(nameProperty) ? nameProperty : segment);
                    var folderName = string.Empty;

                    // A segment with no matching property, or a null value, gives an empty folder
                    // name.
                    if (property != null && property.GetValue(XmlDownload, null) is { } propertyValue)
                        folderName = propertyValue.ToString();

                    if (ConfigDownCenter.SaveDirWithMonthName && segment == "MesEmissao") // SALVAR COM O NOME DO MES
                        folderName = Utility.ChangeMonthNumToMonthName(folderName);

                    // Short registrations are zero-padded to 11 characters, so "12345" becomes
                    // "00000012345"; longer values are left as they are.
                    if (segment == "IEemit") // SE A INSC. ESTADUAL POSSUIR MENOS DE 11 CARACTERES, ELA EH PRECEDIDA DE "0"
                        folderName = folderName.PadLeft(11, '0');

                    if (segment == "IEdest") // SE A INSC. ESTADUAL POSSUIR MENOS DE 11 CARACTERES, ELA EH PRECEDIDA DE "0"
                        folderName = folderName.PadLeft(11, '0');

                    // Uses the registration of whichever side is the control CNPJ; the recipient
                    // is checked last, so it wins if both match. If neither matches, the reflected
                    // value is kept.
                    if (segment == "IEcontrole")
                    {
                        if (CnpjControle == XmlMongo.CnpjEmit)
                            folderName = XmlDownload.IEemit ?? string.Empty;

                        if (CnpjControle == XmlMongo.CnpjDest)
                            folderName = XmlDownload.IEdest ?? string.Empty;
                    }

                    // Strips the characters Windows forbids in folder names, so a value such as
                    // "a/b" becomes "ab".
                    folderName = folderName.Replace("\\", string.Empty).Replace("/", string.Empty)
                        .Replace(":", string.Empty).Replace("*", string.Empty)
                        .Replace("?", string.Empty).Replace("\"", string.Empty)
                        .Replace("<", string.Empty).Replace(">", string.Empty)
                        .Replace("|", string.Empty);

                    // Folder names are trimmed and capped at 50 characters.
                    folderName = Utility.TrimAndEnsureMaximumLength(folderName, 50);

                    path.Append("\\" + folderName);
                }
            }

        // Each appended part starts with a backslash, so the result joins directly after the base
        // path and before the file name.
        return path.ToString();
    }

    /// <summary>
    /// Falls back to "SemAgrupamento" for unlisted types, which MountingSavePath treats as no
    /// subfolders.
    /// </summary>
    private string GetOrganizationStr()
    {
        var str = "SemAgrupamento";

        switch (XmlType)
        {
            case EnumXmlType.NFe:
                str = HubDataConfig.OrgNfe;
                break;

            case EnumXmlType.CTe:
                str = HubDataConfig.OrgCte;
                break;

            case EnumXmlType.NFSe:
                // An NFSe whose provider CNPJ is not the control CNPJ uses the tomado pattern;
                // otherwise the prestado pattern.
                str = XmlDownload.CNPJPre != CnpjControle ? HubDataConfig.OrgNfseTomado :
                    HubDataConfig.OrgNfsePrestado;
                break;
            case EnumXmlType.NFCe:
                str = HubDataConfig.OrgNfce;
                break;

            case EnumXmlType.CFe:
                str = HubDataConfig.OrgCfe;
                break;

            case EnumXmlType.Event:
                str = HubDataConfig.OrgEvent;
                break;
        }

        return str;
    }

    /// <summary>
    /// Recomputes the name to avoid clashes. If renaming by number is on but the number is empty,
    /// the key is used. If a file with the same number already exists, the key is used instead, so
    /// NumNFe "1520" with "\1520.xml" present becomes "\&lt;key&gt;.xml". Any exception returns the
    /// name passed in.
    /// </summary>
    private string VerifyExistFile(string path, string fileName)
    {
        try
        {
            if (XmlType is EnumXmlType.CTe or EnumXmlType.Event) return fileName;

            if (HubDataConfig.RenameFileByXmlNumber && string.IsNullOrEmpty(XmlDownload.NumNFe)) return "\\" + XmlKey + ".xml";

            var returnName = HubDataConfig.RenameFileByXmlNumber
                ? "\\" + XmlDownload.NumNFe + ".xml"
                : "\\" + XmlKey + ".xml";

            if (File.Exists(path + returnName) && HubDataConfig.RenameFileByXmlNumber)
                return "\\" + XmlKey + ".xml";

            return returnName;
        }
        catch
        {
        }

        return fileName;
    }

    /// <summary>
    /// Appends one line, retrying every 500 ms until it succeeds. FileShare.ReadWrite lets other
    /// writers keep the file open at the same time. isV2 writes to a parallel file with a "_V2"
    /// suffix for the same month.
    /// </summary>
    public static void WriteTextLogDownloadAutomatic(string logText, bool isV2 = false)
    {
        while (true)
        {
            try
            {
                var path = PathLogDownloadAutomatic;
                if (isV2)
                    path = AppDataPath + "\\IXVETEC\\Cofre\\DownloadCenter\\" +
                           $"LogHubAutomatic_{DateTime.Now.Month}-{DateTime.Now.Year}_V2.txt";

                using FileStream stream = new FileStream(path, FileMode.Append, FileAccess.Write,
                    FileShare.ReadWrite); // THREAD REENTRANCY
                using StreamWriter writer = new StreamWriter(stream, System.Text.Encoding.UTF8);
                writer.WriteLine(logText);
            }
            catch (Exception)
            {
                Thread.Sleep(500);
                continue;
            }

            break;
        }
    }
}
