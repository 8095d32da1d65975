/*
 * Hands FileBackupStrategyBase two certificate files, cert9.db and cert_override.txt, under
 * BackupDataType.Certificate. The base class decides how those names are backed up.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;
using static TorroVia.Core.Models.Backup.FileBackupStrategyBase;

namespace TorroVia.Firefox.Models.Backup
{
    internal class FirefoxCertificateBackupStrategy : FileBackupStrategyBase
    {
        private static readonly string[] _files = { "cert9.db", "cert_override.txt" };

        public FirefoxCertificateBackupStrategy(ICytaLin log)
            : base(BackupDataType.Certificate, _files, log)
        {
        }
    }
}
