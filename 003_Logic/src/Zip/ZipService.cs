namespace Logic.Zip
{
    /// <summary>
    /// IZipService on part 010's Zip.ZipService: its instance members serve the interface as they are, its static
    /// ones are handed on.
    /// </summary>
    public class ZipService : global::Zip.ZipService, IZipService
    {
        string IZipService.ZipString(string str)
        {
            return ZipString(str);
        }

        bool IZipService.ZipingSucess(byte[] strCompress, string strDescompress)
        {
            return ZipingSucess(strCompress, strDescompress);
        }

        string IZipService.DescompressString(byte[] strBytes)
        {
            return DescompressString(strBytes);
        }
    }
}
