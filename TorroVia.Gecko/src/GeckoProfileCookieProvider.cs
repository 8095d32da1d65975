/*
 * Points the shared SQLite cookie reader at a profile's cookies.sqlite file, reading table
 * moz_cookies and using its host column.
 */
using TorroVia.Core.Models.Cookies;
using CytaLin.Commons.Interfaces;
using System.IO;

namespace TorroVia.Gecko.Models
{
    public class GeckoProfileCookieProvider : SqliteBasedProfileCookieProvider
    {
        public GeckoProfileCookieProvider(string profilePath, ICytaLin log) :
            base(Path.Combine(profilePath, "cookies.sqlite"),
                "moz_cookies",
                new ColumnNames { Host = "host" },
                log)
        { }
    }
}
