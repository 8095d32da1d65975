using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Opera.Models.Backup
{
    /// <summary>
    /// Backs up Opera settings, including Local State, which holds settings stored outside the
    /// profile preferences.
    /// </summary>
    public class OperaSettingBackupStrategy : FileBackupStrategyBase
    {
        public OperaSettingBackupStrategy(ICytaLin log) : base(BackupDataType.Setting, files, log)
        {
        }

        private static string[] files =
        {
                    "Preferences",
                    "Secure Preferences",
                    "Local State"
                };
    }
}
