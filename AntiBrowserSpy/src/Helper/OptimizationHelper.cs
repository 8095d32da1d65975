/*
 * Answers two questions that must hold for every browser in a list of browser view models.
 * HasCurrentBackup asks whether each browser type has a backup whose newest timestamp is under
 * seven days old. IsExtensionActive asks whether an extension type is active for each browser
 * type. Both methods stop at the first browser that fails, and their single-element branch gives
 * the same answer as the loop. An empty browser list yields true, once backups exist for the
 * backup check.
 */
using System;
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using TorroVia.Core.Service;
using AntiBrowserSpy.ViewModel.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace AntiBrowserSpy.Helper
{
    public static class OptimizationHelper
    {
        public static bool HasCurrentBackup(BackupService backupService,
            List<BrowserViewModel> browserViewModels)
        {
            List<BackupMetaData> backups = backupService.GetBackups();

            // With no backups at all the answer is false before the browser list is examined.
            if (backups == null || backups.Count == 0)
            {
                return false;
            }

            if (browserViewModels.Count == 1)
            {
                // A backup counts for a browser only if it lists at least one data type for that
                // browser's type.
                return DoesBackupYoungerThan7DaysExists(backups.Where(x => x.GetBackupDataTypes(browserViewModels[0]
                    .BrowserType).ToList().Count > 0));
            }

            foreach (BrowserViewModel browserViewModel in browserViewModels)
            {
                if (!DoesBackupYoungerThan7DaysExists(backups.Where(x => x.GetBackupDataTypes(browserViewModel
                    .BrowserType).ToList().Count > 0)))
                {
                    return false;
                }
            }

            return true;
        }

        public static bool IsExtensionActive(ExtensionGalleryViewModel extensionGalleryViewModel,
            ExtensionType extensionType, List<BrowserViewModel> browserViewModels)
        {
            if (browserViewModels.Count == 1)
            {
                return extensionGalleryViewModel.IsExtensionActiveForBrowserType(extensionType,
                    browserViewModels[0].BrowserType);
            }

            List<BrowserType> browserTypes = browserViewModels.Select(x => x.BrowserType).ToList();

            foreach (BrowserType browserType in browserTypes)
            {
                if (!extensionGalleryViewModel.IsExtensionActiveForBrowserType(extensionType, browserType))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool DoesBackupYoungerThan7DaysExists(IEnumerable<BackupMetaData> backups)
        {
            try
            {
                if (backups.Count() == 0)
                {
                    return false;
                }

                // Days truncates the span, so a newest backup 6 days 23 hours old gives 6 and
                // counts as current, while exactly 7 days gives 7 and does not. The Where filter
                // is lazy and runs inside Count and Max, so an exception from GetBackupDataTypes
                // also lands in the catch and yields false.
                return (DateTime.Now - backups.Max(x => x.TimeStamp)).Days < 7;
            }
            catch
            {
                return false;
            }
        }
    }
}
