// Stand-in for Printer.exe, the PDF printing tool the download centre runs from its own folder
// (002 DanfeDacteHelper.PrintFormPdfData: Printer.exe -print-to "<printer>" "<file.pdf>"). No printer
// can be had here: the job is spooled as a copy of the PDF in <spool>/<printer>/, the spool being
// the environment variable PRINTER_SPOOL or else printer-spool in the temporary folder.
using System;
using System.IO;

namespace Printer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int option = Array.IndexOf(args, "-print-to");
            if (option < 0 || args.Length < option + 3 || !File.Exists(args[option + 2]))
            {
                Console.Error.WriteLine("usage: Printer -print-to <printer> <file.pdf>");
                return 1;
            }

            string spool = Environment.GetEnvironmentVariable("PRINTER_SPOOL") ?? Path.Combine(Path.GetTempPath(), "printer-spool");
            string folder = Path.Combine(spool, args[option + 1]);
            Directory.CreateDirectory(folder);
            // The program writes its paths with backslashes.
            string name = args[option + 2].Substring(args[option + 2].LastIndexOfAny(new[] { '\\', '/' }) + 1);
            File.Copy(args[option + 2], Path.Combine(folder, name), true);
            return 0;
        }
    }
}
