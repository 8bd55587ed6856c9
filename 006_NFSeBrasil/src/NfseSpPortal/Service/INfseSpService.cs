namespace NFSeBrasil.NfseSpPortal.Service
{
    /// <summary>
    /// Where the program stores what the portal gives: exported text files and guide PDFs. With
    /// isErp the file keeps its name; otherwise the program names it by date and time.
    /// </summary>
    public interface INfseSpService
    {
        void SaveFileTypeSelected(string contentTxtFile, string fileName, string fileFullPath, bool isErp);

        void SaveFileByte(byte[] file, string fileName, string fileFullPath, bool isErp);
    }
}
