using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Backup
{
    /// <summary>
    /// Backs up key4.db and logins.json together; saved logins need the key database to be read.
    /// </summary>
    public class GeckoPasswordBackupStrategy : FileBackupStrategyBase
    {
        #region Fields

        // ReSharper disable once InconsistentNaming
        private static readonly string[] _files = {
            "key4.db",
            "logins.json"
        };

        #endregion

        public GeckoPasswordBackupStrategy(ICytaLin log) : base(BackupDataType.Password, _files, log) {}
    }
}
