using TorroVia.Core.Enums;
using TorroVia.Core.Models.Backup;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Backup
{
    public class ChromiumCookiesBackupStrategy : FileBackupStrategyBase
    {
        /// <summary>
        /// The journal is copied with "Cookies" so the database and its pending writes are backed
        /// up together; newer versions keep both in the Network folder.
        /// </summary>
        private static string[] _profileCookieFiles =
        {
            "Cookies",
            "Cookies-journal",
            "Network\\Cookies",
            "Network\\Cookies-journal"
        };

        public ChromiumCookiesBackupStrategy(ICytaLin log) : base(BackupDataType.Cookie, _profileCookieFiles, log)
        {
        }
    }
}
