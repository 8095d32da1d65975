using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Backup
{
    public class ChromiumSettingBackupStrategy : FileBackupStrategyBase
    {
        /// <summary>
        /// Both preference files are copied, so a preference change can be undone from this backup.
        /// </summary>
        private static string[] _files =
        {
            "Preferences",
            "Secure Preferences"
        };

        public ChromiumSettingBackupStrategy(ICytaLin log) : base(BackupDataType.Setting, _files, log)
        {
        }
    }
}
