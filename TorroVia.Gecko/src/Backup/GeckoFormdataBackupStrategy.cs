using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Backup
{
    /// <summary>
    /// Backs up the form history database of a profile.
    /// </summary>
    public class GeckoFormdataBackupStrategy : FileBackupStrategyBase
    {
        #region Fields

        // ReSharper disable once InconsistentNaming
        private static readonly string[] _files = {
            "formhistory.sqlite"
        };

        #endregion

        public GeckoFormdataBackupStrategy(ICytaLin log) : base(BackupDataType.Formdata, _files, log) {}
    }
}
