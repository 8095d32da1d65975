/*
 * Backs up form history by giving FileBackupStrategyBase the single file name formhistory.sqlite
 * under BackupDataType.Formdata. Nothing else is overridden.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;
using static TorroVia.Core.Models.Backup.FileBackupStrategyBase;

namespace TorroVia.Firefox.Models.Backup
{
    internal class FirefoxFormdataBackupStrategy : FileBackupStrategyBase
    {
        private static readonly string[] _files = { "formhistory.sqlite" };

        public FirefoxFormdataBackupStrategy(ICytaLin log)
            : base(BackupDataType.Formdata, _files, log)
        {
        }
    }
}
