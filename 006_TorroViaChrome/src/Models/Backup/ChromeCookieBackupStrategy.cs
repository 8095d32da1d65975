using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Backup
{
    internal class ChromeCookieBackupStrategy : FileBackupStrategyBase
    {
        /// <summary>
        /// The journal is copied with "Cookies" so the database and its pending writes are backed
        /// up together.
        /// </summary>
        private static string[] _profileCookieFiles =
        {
            "Cookies",
            "Cookies-journal"
        };

        public ChromeCookieBackupStrategy(ICytaLin log) : base(BackupDataType.Cookies, _profileCookieFiles, log)
        {
        }
    }
}
