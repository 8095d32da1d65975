/*
 * Backs up preference files by passing prefs.js and user.js to FileBackupStrategyBase under
 * BackupDataType.Setting.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models.Backup
{
    internal class FirefoxSettingBackupStrategy : FileBackupStrategyBase
    {
        private static readonly string[] _files = { "prefs.js", "user.js" };

        public FirefoxSettingBackupStrategy(ICytaLin log)
            : base(BackupDataType.Setting, _files, log)
        {
        }
    }
}
