using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Backup
{
    /// <summary>
    /// Backs up prefs.js and user.js for each profile.
    /// </summary>
    public class GeckoSettingBackupStrategy : FileBackupStrategyBase
    {
        #region Fields

        private static readonly string[] _files = {
            "prefs.js",
            "user.js"
        };

        #endregion

        public GeckoSettingBackupStrategy(ICytaLin log) : base(BackupDataType.Setting, _files, log) {}
    }
}
