using System.Collections.Generic;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models.Cleaning;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Cleaning
{
    public class ChromiumCacheCleaningStrategy : MultiCleaningStrategy
    {
        /// <summary>
        /// Profile-relative glob; for example "*-journal" matches "History-journal" and
        /// "Cookies-journal".
        /// </summary>
        private static readonly string[] _profileFiles =
        {
            "*-journal"
        };

        /// <summary>
        /// These patterns are relative to the browser user data folder rather than to a profile,
        /// because they are given to BrowserFileCleaningStrategy.
        /// </summary>
        private static readonly string[] _browserFiles =
        {
            "System Profile\\*-journal",
            "CrashpadMetrics.*",
        };

        private static readonly FolderStrategy[] _profileFolders =
        {
            new FolderStrategy("Cache", FolderStrategyType.DeleteContent),
            new FolderStrategy("File System", FolderStrategyType.DeleteContent),
            new FolderStrategy("GPUCache", FolderStrategyType.DeleteContent),
            new FolderStrategy("Media Cache", FolderStrategyType.DeleteContent),
            new FolderStrategy("Service Worker", FolderStrategyType.DeleteContent),
            new FolderStrategy("Storage", FolderStrategyType.DeleteContent),
            new FolderStrategy("Thumbnails", FolderStrategyType.DeleteContent)
        };

        /// <summary>
        /// Shared folders under the user data root, outside every profile.
        /// </summary>
        private static readonly FolderStrategy[] _browserFolders =
        {
            new FolderStrategy("ShaderCache\\GPUCache", FolderStrategyType.DeleteContent),
            new FolderStrategy("System Profile\\Cache", FolderStrategyType.DeleteContent)
        };

        public ChromiumCacheCleaningStrategy(IBrowser browser, ICytaLin log) : base(browser,
            CleaningDataType.Cache, log)
        {
        }

        /// <summary>
        /// Profile files and folders are added first; the last two strategies take
        /// GetBrowserUserDataPath() as their root.
        /// </summary>
        protected override void InitCleaningStrategies(List<ICleaningStrategy> cleaningStrategies)
        {
            cleaningStrategies.Add(new FileCleaningStrategy(
                _browser, CleaningDataType, _profileFiles, _log));
            cleaningStrategies.Add(new FolderCleaningStrategy(
                _browser, CleaningDataType, _profileFolders, _log));
            cleaningStrategies.Add(new BrowserFileCleaningStrategy(
                _browser, CleaningDataType, _browserFiles, ((ChromiumBrowserBase)_browser).GetBrowserUserDataPath(), _log));
            cleaningStrategies.Add(new BrowserFolderCleaningStrategy(
                _browser, CleaningDataType, _browserFolders, ((ChromiumBrowserBase)_browser).GetBrowserUserDataPath(), _log));
        }
    }
}
