/*
 * Writes NFS-e portal output to disk and creates the target folder first. Text goes through
 * Utility.CreateTxtFile and bytes through Utility.CreateImageFile. With isErp the given file name
 * is kept. Otherwise Utility.CreatedFileNameByDateTime builds the path from the name and folder.
 */
using System;
using System.IO;
using NFSeBrasil.NfseSpPortal.Service;

namespace CofreWinForm.DownloadCenter.Helper.NFSe_Services
{
    public class NfseSpService : INfseSpService
    {
        public void SaveFileTypeSelected(string contentTxtFile, string fileName, string fileFullPath, bool isErp)
        {
            // The parts are joined with a literal backslash, so a folder that already ends in one
            // gives a doubled separator.
            var fullPath = fileFullPath + "\\" + fileName;

            if (!Directory.Exists(fileFullPath))
            {
                Directory.CreateDirectory(fileFullPath);
            }

            if (isErp)
            {
                Utility.CreateTxtFile(contentTxtFile, fullPath);
            }
            else
            {
                // In this branch the joined fullPath from above is replaced and not used.
                fullPath = Utility.CreatedFileNameByDateTime(fileName, fileFullPath);
                Utility.CreateTxtFile(contentTxtFile, fullPath);
            }
        }

        public void SaveFileByte(byte[] file, string fileName, string fileFullPath, bool isErp)
        {
            try
            {
                if (!Directory.Exists(fileFullPath))
                {
                    Directory.CreateDirectory(fileFullPath);
                }

                if (isErp)
                {
                    Utility.CreateImageFile(file, fileFullPath + "\\" + fileName);
                }
                else
                {
                    fileName = Utility.CreatedFileNameByDateTime(fileName, fileFullPath);
                    Utility.CreateImageFile(file, fileName);
                }
            }
            catch (Exception e)
            {
                // The exception is written to the console and then rethrown unchanged.
                Console.WriteLine(e);
                throw;
            }
        }
    }
}
