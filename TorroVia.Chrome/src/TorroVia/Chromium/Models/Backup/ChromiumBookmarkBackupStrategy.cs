using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Backup
{
    public class ChromiumBookmarkBackupStrategy : FileBackupStrategyBase
    {
        private static readonly string[] _files =
        {
            "Bookmarks"
        };

        /// <summary>
        /// Backs up only the "Bookmarks" file before cleaning.
        /// </summary>
        public ChromiumBookmarkBackupStrategy(ICytaLin log) : base(BackupDataType.Bookmark, _files, log)
        {
        }
    }
}
