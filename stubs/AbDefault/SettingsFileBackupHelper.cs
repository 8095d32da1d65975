// Stand-in for the maker's AbDefault library (not served by any registry): keeps a copy of a settings
// file that could not be read, before the program starts over with default settings.
using System;
using System.IO;
using AbLog.Commons.Interfaces;

namespace AbDefault.Helpers
{
    public static class SettingsFileBackupHelper
    {
        public static void BackupInvalidSettingsFile(IAbLog log, string settingsPath)
        {
            try
            {
                if (!File.Exists(settingsPath)) return;

                var backupPath = $"{settingsPath}.{DateTime.Now:yyyyMMddHHmmss}.invalid";
                File.Copy(settingsPath, backupPath, true);
                log?.Info($"The invalid settings file was copied to '{backupPath}'.");
            }
            catch (Exception exception)
            {
                log?.Error($"Could not copy the invalid settings file '{settingsPath}'.", exception);
            }
        }
    }
}
