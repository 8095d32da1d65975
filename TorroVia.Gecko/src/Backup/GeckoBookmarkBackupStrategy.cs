using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Backup
{
    /// <summary>
    /// Backs up places.sqlite, which holds bookmarks together with history.
    /// </summary>
    public class GeckoBookmarkBackupStrategy : FileBackupStrategyBase
    {
        #region Fields

        private static readonly string[] _files = {
            "places.sqlite"
        };

        #endregion

        public GeckoBookmarkBackupStrategy(ICytaLin log) : base(BackupDataType.Bookmark, _files, log) {}
    }
}
