using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Backup
{
    internal class ChromeSettingBackupStrategy : FileBackupStrategyBase
    {
        /// <summary>
        /// Both preference files are copied, so a preference change can be undone from this backup.
        /// </summary>
        private static string[] _files =
        {
            "Preferences",
            "Secure Preferences"
        };

        public ChromeSettingBackupStrategy(ICytaLin log) : base(BackupDataType.Settings, _files, log)
        {
        }
    }
}
