/*
 * Records that cleaning is active through the presence of an empty marker file in the
 * application's local app data folder. Set creates the file, release deletes it, and the check
 * only tests whether it exists. The flag lives on disk, so it outlasts the process and can be seen
 * by any process that resolves the same folder.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using AlbeLix.Models;
using AlbeLix.Helpers;

namespace AntiBrowserSpy.Commons.Helpers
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
            var cleaningActiveLockFile = GetConfigFileInfo(appInformation, _cleaningActiveLock);

            if (!cleaningActiveLockFile.Exists)
            {
                // File.Create returns an open stream, and Close releases the handle so the file
                // can later be deleted by ReleaseCleaningActiveLock.
                File.Create(cleaningActiveLockFile.FullName).Close();
            }
        }

        public static void ReleaseCleaningActiveLock(AppInformation appInformation)
        {
            var cleaningActiveLockFile = GetConfigFileInfo(appInformation, _cleaningActiveLock);

            if (cleaningActiveLockFile.Exists)
            {
                cleaningActiveLockFile.Delete();
            }
        }

        /// <summary>
        /// A new FileInfo is built on each call, so Exists reflects the disk at that moment rather
        /// than a cached state.
        /// </summary>
        private static FileInfo GetConfigFileInfo(AppInformation appInformation, string filename)
        {
            string configPath = ApplicationPathHelper.GetApplicationLocalAppDataPath(appInformation);
            return new FileInfo(Path.Combine(configPath, filename));
        }
    }
}
