using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;

namespace TorroVia.Chromium.Models.Cleaning
{
    /// <summary>
    /// Empties the folders in which sites store their data in the profile: IndexedDB, session
    /// storage, web databases and blobs.
    /// </summary>
    public class ChromiumSiteDataCleaningStrategy : FolderCleaningStrategy
    {
        private static readonly FolderStrategy[] _folders =
        {
            new FolderStrategy("IndexedDB", FolderStrategyType.DeleteContent),
            new FolderStrategy("Session Storage", FolderStrategyType.DeleteContent),
            new FolderStrategy("databases", FolderStrategyType.DeleteContent),
            new FolderStrategy("WebStorage", FolderStrategyType.DeleteContent),
            new FolderStrategy("blob_storage", FolderStrategyType.DeleteContent)
        };

        public ChromiumSiteDataCleaningStrategy(IBrowser browser, ICytaLin log) : base(browser, CleaningDataType.SiteData, _folders, log)
        {
        }
    }
}
