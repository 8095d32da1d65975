namespace NordaZa.UpdateRoutines.Helper {

    using System;
    using System.Linq;
    using System.Management;

    public class ProcessHelper {

        #region Public methods
        
        /// <summary>
        /// This method checks if any process is running via the specified full file path
        /// </summary>
        /// <returns>Returns result of process running check</returns>
        public static bool ExistsProcessByFilePath(string filePath) {
            using (var searcher = new ManagementObjectSearcher("SELECT ProcessId, ExecutablePath, CommandLine FROM Win32_Process")) {
                using (ManagementObjectCollection objects = searcher.Get()) {
                    // Any stops at the first match, so later processes are never read.
                    return objects.Cast<ManagementObject>().Any(p => {
                        try {
                            // Comparison is ordinal and case-sensitive, so a path differing only
                            // in letter case or slash style does not match; a null ExecutablePath
                            // never matches a non-null filePath.
                            return (string)p["ExecutablePath"] == filePath;
                        }
                        catch (Exception) {
                            // A process whose properties cannot be read counts as not matching
                            // instead of aborting the whole search.
                            return false;
                        }
                    });
                }
            }
        }
        #endregion
    }
}
