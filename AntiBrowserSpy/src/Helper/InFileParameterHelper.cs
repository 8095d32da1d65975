/*
 * Stores a flag as the mere presence of a file named cleaningActiveLock in the application's local
 * app-data folder. Set creates the file if it is absent, Release deletes it if present, and
 * IsCleaningActiveLockSet checks whether it exists. The file content is never read, and each call
 * builds a fresh FileInfo, so every check reflects the disk at call time.
 */
using AlbeLix.Helper;
using AlbeLix.Models;
using System.IO;

namespace AntiBrowserSpy.Helper
{
    public static class InFileParameterHelper
    {
        private const string _cleaningActiveLock = "cleaningActiveLock";

        public static bool IsCleaningActiveLockSet(AppInformation appInformation)
        {
            return GetConfigFileInfo(appInformation, _cleaningActiveLock).Exists;
        }

        public static void SetCleaningActiveLock(AppInformation appInformation)
        {
            var configFileInfo = GetConfigFileInfo(appInformation, _cleaningActiveLock);
            if (!configFileInfo.Exists)
            {
                // Close releases the handle that File.Create opens, so a later Release can delete
                // the file.
                File.Create(configFileInfo.FullName).Close();
            }
        }

        public static void ReleaseCleaningActiveLock(AppInformation appInformation)
        {
            var configFileInfo = GetConfigFileInfo(appInformation, _cleaningActiveLock);
            if (configFileInfo.Exists)
            {
                configFileInfo.Delete();
            }
        }

        private static FileInfo GetConfigFileInfo(AppInformation appInformation, string filename)
        {
            return new FileInfo(Path.Combine(ApplicationPathHelper.GetApplicationLocalAppDataPath(appInformation),
                filename));
        }
    }
}
