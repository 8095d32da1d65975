using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Backup
{
    public class ChromiumHistoryBackupStrategy : FileAndFolderBackupStrategyBase
    {
        /// <summary>
        /// Besides History this covers session, tab, shortcut, top-site and predictor files
        /// together with their journals.
        /// </summary>
        private static string[] _files =
        {
            "History",
            "Archived History",
            "Archived History-journal",
            "Bookmarks.bak",
            "chrome_shutdown_ms.txt",
            "Current Session",
            "Current Tabs",
            "Last Session",
            "Last Tabs",
            "Network Action Predictor",
            "Network Action Predictor-journal",
            "Safe Browsing Bloom_new",
            "Shortcuts",
            "Shortcuts-journal",
            "Top Sites",
            "Top Sites-journal",
            "Visited Links",
            "Web Data-journal"
        };

        /// <summary>
        /// The same jump list folders that the history cleaning empties.
        /// </summary>
        private static string[] _dirs =
        {
            "JumpListIconsMostVisited",
            "JumpListIconsRecentClosed"
        };

        public ChromiumHistoryBackupStrategy(ICytaLin log) : base(BackupDataType.History, _files, _dirs, log)
        {
        }
    }
}
