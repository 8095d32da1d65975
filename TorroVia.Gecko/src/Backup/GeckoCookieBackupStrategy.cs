using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Backup
{
    /// <summary>
    /// Backs up the cookie database file of a profile.
    /// </summary>
    public class GeckoCookieBackupStrategy : FileBackupStrategyBase
    {
        #region Fields

        private static readonly string[] _files = {
            "cookies.sqlite"
        };

        #endregion

        public GeckoCookieBackupStrategy(ICytaLin log) : base(BackupDataType.Cookie, _files, log) {}
    }
}
