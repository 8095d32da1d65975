/*
 * Cleans the OfflineCache folder through the FolderCleaningStrategy base, but replaces the clean
 * check. The check looks under the local counterpart of each profile path ("Roaming" replaced by
 * "Local"). A folder there counts as clean when its files, including those in subfolders, total at
 * most 512 KB, so small leftovers do not keep it reported as dirty.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;
using System.IO;
using ZetaLongPaths;
using static TorroVia.Core.Models.Cleaning.FolderCleaningStrategy;

namespace TorroVia.Firefox.Models.Cleaning
{
    internal class FirefoxOfflineContentCleaningStrategy : FolderCleaningStrategy
    {
        private static readonly FolderStrategy[] _folder = { new FolderStrategy("OfflineCache", FolderStrategyType.KeepFolder) };


        public FirefoxOfflineContentCleaningStrategy(IBrowser browser, ICytaLin log)
            : base(browser, CleaningDataType.OfflineContent, _folder, log)
        {
        }

        protected override bool IsAllCleaned()
        {
            var result = true;

            foreach (var profile in _browser.GetProfiles())
            {
                foreach (var folder in _folder)
                {
                    string fullPath = Path.Combine(profile.FullPath.Replace("Roaming", "Local"), folder.FolderName);

                    // A missing folder counts as clean. The first existing folder over the size
                    // limit ends the check with false.
                    if (Directory.Exists(fullPath) && !IsOfflineCacheFolderCleaned(fullPath))
                    {
                        return false;
                    }
                }
            }

            return result;
        }

        private bool IsOfflineCacheFolderCleaned(string folder)
        {
            double sumOfFiles = 0;

            // Lists files through ZetaLongPaths so long paths can be enumerated. A file whose
            // Length throws is skipped and adds nothing to the sum.
            foreach (var file in ZlpIOHelper.GetFiles(folder, SearchOption.AllDirectories))
            {
                try
                {
                    sumOfFiles += file.Length;
                }
                catch
                {
                    // Ignored
                }
            }

            const int cleanFolderSizeInKilobyte = 512;

            // Example: 512 * 1024 = 524,288 bytes in total is still clean, while 524,289 is not.
            return sumOfFiles <= cleanFolderSizeInKilobyte * 1024;
        }
    }
}
