using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Backup
{
    /// <summary>
    /// Backs up the certificate database and the certificate override list.
    /// </summary>
    public class GeckoCertificateBackupStrategy : FileBackupStrategyBase
    {
        #region Fields

        private static readonly string[] _files = {
            "cert9.db",
            "cert_override.txt"
        };

        #endregion

        public GeckoCertificateBackupStrategy(ICytaLin log) : base(BackupDataType.Cert, _files, log) {}
    }
}
