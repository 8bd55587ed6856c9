namespace Payment.API.NFe.IO
{
    /// <summary>
    /// A file sent as one part of a multipart upload: its content and its file name.
    /// </summary>
    public class FileParameter
    {
        public FileParameter(System.IO.Stream data, string fileName)
        {
            Data = data;
            FileName = fileName;
        }

        public System.IO.Stream Data { get; private set; }

        public string FileName { get; private set; }
    }
}
