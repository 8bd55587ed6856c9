using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;

namespace CofreWinForm.OldCodes
{
    /// <summary>
    /// Ends processes left behind by the browser automation (drivers and the browsers they
    /// started).
    /// </summary>
    public static class ExecuteProgramHelper
    {
        /// <summary>
        /// Kills every process of that name; "geckodriver.exe" and "geckodriver" name the same
        /// processes.
        /// </summary>
        public static void KillAllProcessWithName(string processName)
        {
            foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(processName)))
            {
                process.Kill();
            }
        }

        /// <summary>
        /// Kills the processes of that name whose command line holds any of the arguments.
        /// </summary>
        public static void KillAllProcessWithAnyOfTheseArgs(string processName, List<string> args)
        {
            foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(processName)))
            {
                if (args.Any(arg => CommandLine(process.Id).Contains(arg)))
                {
                    process.Kill();
                }
            }
        }

        private static string CommandLine(int processId)
        {
            // Linux keeps the arguments, separated by NUL, in /proc; Windows gives them through WMI.
            var procFile = $"/proc/{processId}/cmdline";
            if (File.Exists(procFile))
            {
                return File.ReadAllText(procFile).Replace('\0', ' ');
            }

            using (var searcher = new ManagementObjectSearcher($"SELECT CommandLine FROM Win32_Process WHERE ProcessId = {processId}"))
            {
                return searcher.Get().Cast<ManagementObject>().Select(p => p["CommandLine"]?.ToString()).FirstOrDefault() ?? string.Empty;
            }
        }
    }
}
