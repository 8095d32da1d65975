using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Backup
{
    public class ChromiumPasswordBackupStrategy : FileBackupStrategyBase
    {
        private static readonly string[] _files =
        {
            "Login Data"
        };

        /// <summary>
        /// Copies "Login Data" so passwords removed from "logins" can be restored.
        /// </summary>
        public ChromiumPasswordBackupStrategy(ICytaLin log) : base(BackupDataType.Password, _files, log)
        {
        }
    }
}
