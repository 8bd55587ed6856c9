using Ionic.Zlib;
using Ionic.Zip;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System;

namespace Zip
{
    public class ZipService
    {

        /// <summary>
        /// Metodo que compacta uma string com Zlib.
        /// Retorna a string ou null se a compactação estiver inexata 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ZipString(string str)
        {
            if (str == null)
            {
                return null;
            }

            byte[] strCompress = ZlibStream.CompressString(str);

            // A result that does not decompress back to the same text is rejected with null.
            if (!ZipingSucess(strCompress, str))
            {
                return null;
            }

            // Windows' default code page maps each byte to one char; Mono's default (UTF-8) does not.
            return Encoding.GetEncoding(1252).GetString(strCompress);
        }

        /// <summary>
        /// Valida se a Zip gerada descompacta corretamente.
        /// http://stackoverflow.com/questions/12613644/why-are-compressed-and-decompressed
        /// -strings-still-compressed
        /// </summary>
        /// <param name="strCompress"></param>
        /// <param name="strDescompress"></param>
        /// <returns></returns>
        public static bool ZipingSucess(byte[] strCompress, string strDescompress)
        {
            return DescompressString(strCompress) == strDescompress ? true : false;
        }

        /// <summary>
        /// Descompacta a string Ziped
        /// </summary>
        /// <param name="strBytes"></param>
        /// <returns></returns>
        public static string DescompressString(byte[] strBytes)
        {
            if (strBytes == null)
            {
                return null;
            }
            return ZlibStream.UncompressString(strBytes);
        }

        /// <summary>
        /// Return chars of string
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public int SizeOfString(string str)
        {
            // This counts UTF-16 characters, not bytes.
            return str.Length;
        }

        /// <summary>
        /// Calcula a economia de Bytes gerada pela compassação,
        /// Valor < 0 = a zipação foi mal sucedida...
        /// </summary>
        /// <param name="sizeDescompressStr"></param>
        /// <param name="sizeCompressStr"></param>
        /// <returns></returns>
        public int BytesEconomy(int sizeDescompressStr, int sizeCompressStr)
        {
            // The result is negative when the compressed size is larger.
            return sizeDescompressStr - sizeCompressStr;
        }

        /// <summary>
        /// Retorna os bytes para salvar um string em Unicode ou ASCII.. 
        /// Padrão Unicode e ASCIIByte sempre recebem bytes em ASCII
        /// </summary>
        /// <param name="str"></param>
        /// <param name="asciIbytes"></param>
        /// <returns></returns>
        public int BytesInString(string str, out int asciIbytes)
        {
            if (!String.IsNullOrEmpty(str))
            {
                // The ASCII count is one byte per character, since non-ASCII characters are
                // replaced. For "abc" this gives 3, and the Unicode count gives 6.
                asciIbytes = Encoding.ASCII.GetByteCount(str);
                return Encoding.Unicode.GetByteCount(str);
            }
            asciIbytes = 0;
            return 0;
        }

        /// <summary>
        /// Metodo sobrecarregado para calcular o tamanho de uma string.
        /// Param bool controla se o retorno será em Unicode ou em ASCII
        /// </summary>
        /// <param name="str"></param>
        /// <param name="unicode"></param>
        /// <returns></returns>
        public int BytesInString(string str, bool unicode)
        {
            if(String.IsNullOrEmpty(str))
            {
                return 0;
            }
            return (unicode == false) ? Encoding.ASCII.GetByteCount(str) : Encoding.Unicode.GetByteCount(str);
        }

        /// <summary>
        /// Porcentagem de economia gerada por uma zip...
        /// </summary>
        /// <param name="strCompress"></param>
        /// <param name="strDescompress"></param>
        /// <param name="bytesEconomy"></param>
        /// <returns></returns>
        public int SpaceEconomyPercent(string strCompress, string strDescompress, out int bytesEconomy, bool Unicode)
        {
            if (!string.IsNullOrEmpty(strCompress) && !string.IsNullOrEmpty(strDescompress))
            {
                int compress = BytesInString(strCompress, Unicode);
                int descompress = BytesInString(strDescompress, Unicode);

                bytesEconomy = descompress - compress;
                // Integer division truncates. With 200 original and 50 compressed bytes,
                // bytesEconomy is 150 and the result is 75. Both strings are non-empty, so
                // descompress is never zero.
                return (bytesEconomy * 100) / descompress;
            }

            bytesEconomy = 0;
            return 0;
        }

        /// <summary>
        /// Descompacta o arquivo zip de eventos, ao menos a nfe deve ser enviada zipada.. Removido filtro de conteudo
        /// Semelhante ao metodo do NFe
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static MemoryStream DescompactXmlZip(Stream str, string folderToSaveEvents, bool enableCreateFolderSaveEvents)
        {
            var msDescomactedXml = new MemoryStream();

            using (var zipFiles = new MemoryStream())
            {
                // The archive is read from an in-memory copy, rewound because CopyTo leaves the
                // position at the end.
                str.CopyTo(zipFiles);
                zipFiles.Position = 0;

                using (ZipFile zipDescompacted = ZipFile.Read(zipFiles))
                {
                    foreach (ZipEntry xml in zipDescompacted)
                    {
                        // Event and cancellation entries are written to disk instead of the
                        // returned stream. Matching is by substring and case-sensitive.
                        if ((xml.FileName.Contains("procEventoNFe") || xml.FileName.Contains("procCancNFe")) && !xml.FileName.Contains("nfeProc "))
                        {
                            try
                            {
                                /*Salva em particular o evento*/
                                if (enableCreateFolderSaveEvents)
                                {
                                    var msEvent = new MemoryStream();
                                    // Only the file name after the first folder level is kept, so
                                    // every event lands directly in folderToSaveEvents.
                                    string eventPath = folderToSaveEvents + "\\" + EventFileNameEdit(xml.FileName);
                                    // Entries whose resolved path falls outside the target folder
                                    // are skipped, not written.
                                    if (!IsInsideFolder(folderToSaveEvents, eventPath))
                                    {
                                        continue;
                                    }
                                    xml.Extract(msEvent);
                                    File.WriteAllBytes(eventPath, msEvent.ToArray());
                                }
                                else
                                {
                                    /*Salva uma pasta para cada entry [evento]*/
                                    if (!IsInsideFolder(folderToSaveEvents, folderToSaveEvents + "\\" + xml.FileName))
                                    {
                                        continue;
                                    }
                                    // This keeps the entry's own folder structure under
                                    // folderToSaveEvents and replaces existing files.
                                    xml.Extract(folderToSaveEvents, ExtractExistingFileAction.OverwriteSilently);
                                }
                                // A saved event never reaches the in-memory result.
                                continue;
                            }
                            catch (Exception)
                            {
                                // An event that can't be saved is returned with the other
                                // entries below.
                            }
                        }

                        // Every other entry is appended to the same stream, so several XML files
                        // come back concatenated.
                        xml.Extract(msDescomactedXml);
                    }
                }
            }

            // Rewound so the caller reads from the start; an archive with no kept entries gives an
            // empty stream.
            msDescomactedXml.Position = 0;
            return msDescomactedXml;
        }

        /// <summary>
        /// Descompacta o arquivo zip e retorna o texto de cada xml contido nele
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static List<string> DecompressXmls(Stream str)
        {
            var xmls = new List<string>();

            using (var zipFiles = new MemoryStream())
            {
                str.CopyTo(zipFiles);
                zipFiles.Position = 0;

                using (ZipFile zipDescompacted = ZipFile.Read(zipFiles))
                {
                    foreach (ZipEntry xml in zipDescompacted)
                    {
                        if (xml.IsDirectory)
                        {
                            continue;
                        }

                        using (var msXml = new MemoryStream())
                        {
                            xml.Extract(msXml);
                            msXml.Position = 0;
                            using (var reader = new StreamReader(msXml))
                            {
                                xmls.Add(reader.ReadToEnd());
                            }
                        }
                    }
                }
            }

            return xmls;
        }

        /// <summary>
        /// Remove a notação de pasta nas entry de eventos no arquivo zip...
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static bool IsInsideFolder(string folder, string path)
        {
            // The trailing separator stops a sibling such as "C:\ev2\x" from matching the base
            // "C:\ev".
            string basePath = Path.GetFullPath(folder + "\\");
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        private static String EventFileNameEdit(string fileName)
        {
            string[] entryInfo = fileName.Split('/');

            // Only the second path segment is returned: "a/b.xml" gives "b.xml", and "a/b/c.xml"
            // gives "b".
            if (entryInfo.Length > 1)
            {
                return entryInfo[1];
            }
            return fileName;
        }

    }

}
