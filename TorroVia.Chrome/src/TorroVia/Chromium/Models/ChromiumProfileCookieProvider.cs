using System.IO;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Models.Cookies;

namespace TorroVia.Chromium.Models
{
    /// <summary>
    /// Reads the table cookies, keyed by host_key, of the profile's Network\Cookies, or of its
    /// Cookies where an older version keeps it in the profile folder.
    /// </summary>
    public class ChromiumProfileCookieProvider : SqliteBasedProfileCookieProvider
    {
        public ChromiumProfileCookieProvider(string profilePath, ICytaLin log)
            : base(GetDatabasePath(profilePath), "cookies", new ColumnNames { Host = "host_key" }, log)
        {
        }

        private static string GetDatabasePath(string profilePath)
        {
            var networkCookies = Path.Combine(profilePath, "Network", "Cookies");
            return File.Exists(networkCookies) ? networkCookies : Path.Combine(profilePath, "Cookies");
        }
    }
}
