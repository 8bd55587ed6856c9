/*
 * Declares the Folha pipeline: download an Excel file over HTTP, convert its bytes into a
 * FolhaObject for an EnumTypeSystem layout, keep FolhaObject documents per company in MongoDB, and
 * render one back to text with the company's settings.
 */
using Logic.EldeRen.Data;
using Logic.EldeRen.Enum;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Net;

namespace Logic.EldeRen
{
    public interface IFolhaObjectServiceV2
    {
        FolhaObject Folha { get; set; }
        //Method for Convert a byte[] in excel to FolhaObject.
        FolhaObject ConvertDocByteToObjectFolha(byte[] excel, FolhaObject folhaObj, EnumTypeSystem layout, out string status);
        string ConvertObjectToTxtFolha(SettingCompany settings, FolhaObject folhaObj);
    }

    public interface IFolhaRequestDownload
    {
        /// <summary>
        /// Returns the HttpWebRequest itself rather than a response, and passes a file name back
        /// through fileName.
        /// </summary>
        HttpWebRequest DownloadExcel(string email, string password, string cnpj, EnumTypeSystem typeSystem,
        byte[] formData, string excelFileName, out string fileName);
    }

    public interface IMongoDBFolha
    {
         Folha QueringDbFolhaByIdCompany(int idCompany);

         FolhaObject GetFolhaById(string idFolha);

         IEnumerable<FolhaObject> ListFolhaByCompId(int idCompany);

         /// <summary>
         /// Most storage calls here return a bool and explain a failure through the out status
         /// string.
         /// </summary>
         bool AddFolhaObject(FolhaObject folha, out string status);

         bool UpdateListIdSystem(Folha folha, out string status);

         bool DeletedFolha(string idFolha, out string status);

         bool GetCompanyFolhaFirstAccess(int idCompany);

         bool UpdateName(int idCompany, string idFolha, string nameFile, out string status);

         bool SetFirstAccessByCompanyId(int idCompany, out string status);

         int? CountFolhasById(int idCompany);

         byte[] ExcelFileExport(int idCompany, string idFolha, out string FileName);
    }
}
