using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Backup
{
    internal class ChromePasswordBackupStrategy : FileBackupStrategyBase
    {
        private static readonly string[] _files =
        {
            "Login Data"
        };

        /// <summary>
        /// Copies "Login Data" so passwords removed from "logins" can be restored.
        /// </summary>
        public ChromePasswordBackupStrategy(ICytaLin log) : base(BackupDataType.Passwords, _files, log)
        {
        }
    }
}
