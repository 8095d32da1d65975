/*
 * Checks whether every given browser has a backup under seven days old, and whether an extension
 * is active for every given browser.
 */
#region

using System.Collections.Generic;
using System.Linq;
using TorroVia.Core;
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using TorroVia.Core.Service;
using AlbeLix.Helpers;
using AntiBrowserSpy.ViewModel.ViewModels;

#endregion

namespace AntiBrowserSpy.Helpers;

public static class OptimizationHelper
{
    public static bool HasCurrentBackup(this BackupService backupService, List<BrowserViewModel> browserViewModels)
    {
        var allBackups = backupService.GetBackups();

        // When GetBackups returns null or an empty list, there is no current backup.
        if (allBackups == null || allBackups.Count == 0)
        {
            return false;
        }

        if (browserViewModels.Count == 1)
        {
            // With one browser this gives the same result as the loop below.
            return DoesBackupYoungerThan7DaysExists(allBackups.Where(x => x.GetBackupDataTypes(browserViewModels[0].BrowserType).ToList().Count > 0));
        }

        // An empty browser list reaches here and yields true whenever any backup exists.
        foreach (var browserViewModel in browserViewModels)
        {
            if (!DoesBackupYoungerThan7DaysExists(allBackups.Where(x => x.GetBackupDataTypes(browserViewModel.BrowserType).ToList().Count > 0)))
            {
                return false;
            }
        }
        return true;
    }

    public static bool IsExtensionActive(ExtensionGalleryViewModel extensionGalleryViewModel, ExtensionType extensionType,
        List<BrowserViewModel> browserViewModels)
    {
        // All over an empty list gives true.
        return browserViewModels.Select(bvm => bvm.BrowserType).All(bt => extensionGalleryViewModel.IsExtensionActiveForBrowserType(extensionType, bt));
    }

    private static bool DoesBackupYoungerThan7DaysExists(IEnumerable<BackupMetaData> backups)
    {
        try
        {
            if (!backups.Any())
            {
                return false;
            }

            // Days truncates: a newest backup 6 days 23 hours old gives 6 and counts as current,
            // while one exactly 7 days old does not.
            return (DateTimeProvider.Now - backups.Max(x => x.TimeStamp)).Days < 7;
        }
        catch
        {
            // The passed filter runs lazily, so exceptions from GetBackupDataTypes surface inside
            // this try and count as no current backup.
            return false;
        }

    }


}
