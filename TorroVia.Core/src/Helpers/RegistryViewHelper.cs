using System;
using Microsoft.Win32;

namespace TorroVia.Core.Helpers
{
    public static class RegistryViewHelper
    {
        /// <summary>
        /// Opens the sub key in the 64-bit view of the hive, else in the 32-bit view; null when it
        /// exists in neither, and always null off Windows.
        /// </summary>
        public static RegistryKey Get32BitOr64BitRegistryKey(string subKey, RegistryHive hive, bool writable = false)
        {
            if (!OperatingSystem.IsWindows())
            {
                return null;
            }

            foreach (var view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                try
                {
                    using var baseKey = RegistryKey.OpenBaseKey(hive, view);
                    var key = baseKey.OpenSubKey(subKey, writable);
                    if (key != null)
                    {
                        return key;
                    }
                }
                catch (Exception)
                {
                    // not readable in this view: try the next one
                }
            }

            return null;
        }
    }
}
