/*
 * Registers the profile file places.sqlite for backup under BackupDataType.Bookmark. All the
 * backup behaviour comes from FileBackupStrategyBase, which receives this file list and the
 * logger.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;
using static TorroVia.Core.Models.Backup.FileBackupStrategyBase;

namespace TorroVia.Firefox.Models.Backup
{
    internal class FirefoxBookmarkBackupStrategy : FileBackupStrategyBase
    {
        private static readonly string[] _files = { "places.sqlite" };

        public FirefoxBookmarkBackupStrategy(ICytaLin log)
            : base(BackupDataType.Bookmark, _files, log)
        {
        }
    }
}
