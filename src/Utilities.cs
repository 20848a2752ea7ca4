using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace TelsaLin
{
    /// <summary>
    /// Helper class for various generic utilities functions.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Retrieves list of processes that contain specific substring
        /// </summary>
        /// <returns>The list of processes that contain name of choice.</returns>
        public static List<Process> GetOpenApps()
        {
            // Only processes that have a main window title are considered, and the name match
            // ignores case.
            List<Process> openApps = new List<Process>();
            String SearchedName = "HookTest";
            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                if (!string.IsNullOrEmpty(process.MainWindowTitle))
                {
                    var name = process.ProcessName;
                    if (name.ToLower().Contains(SearchedName.ToLower()))
                    {
                        openApps.Add(process);
                        System.Console.WriteLine(process.ProcessName);
                    }
                }
            }
            return openApps;
        }
    }
}
