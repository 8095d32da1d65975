using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Backup
{
    internal class ChromeBookmarkBackupStrategy : FileBackupStrategyBase
    {
        private static readonly string[] _files =
        {
            "Bookmarks"
        };

        /// <summary>
        /// Backs up only the "Bookmarks" file before cleaning.
        /// </summary>
        public ChromeBookmarkBackupStrategy(ICytaLin log) : base(BackupDataType.Bookmarks, _files, log)
        {
        }
    }
}
