/*
 * Declares string compression helpers: compressing, decompressing and a round-trip check. It also
 * counts bytes as ASCII or Unicode and gives the space saved as a percent and in bytes.
 */
using Logic.Setting;

namespace Logic.Zip
{
    public interface IZipService
    {
        string ZipString(string str);
        bool ZipingSucess(byte[] strCompress, string strDescompress);
        string DescompressString(byte[] strBytes);

        int SizeOfString(string str);
        int BytesInString(string str, out int ASCIIbytes);
        int BytesInString(string str, bool Unicode);
        int SpaceEconomyPercent(string strCompress, string strDescompress, out int bytesEconomy, bool Unicode);
        int BytesEconomy(int sizeDescompressStr, int sizeCompressStr);
    }
}
