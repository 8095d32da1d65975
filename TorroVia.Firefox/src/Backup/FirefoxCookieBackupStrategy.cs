/*
 * Backs up cookie data by passing the single file name cookies.sqlite and BackupDataType.Cookie to
 * FileBackupStrategyBase, which holds all the logic.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;
using static TorroVia.Core.Models.Backup.FileBackupStrategyBase;

namespace TorroVia.Firefox.Models.Backup
{
    internal class FirefoxCookieBackupStrategy : FileBackupStrategyBase
    {
        private static readonly string[] _files = { "cookies.sqlite" };

        public FirefoxCookieBackupStrategy(ICytaLin log)
            : base(BackupDataType.Cookie, _files, log)
        {
        }
    }
}
