using System.Collections.Generic;
using System.Linq;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Interfaces;

namespace TorroVia.Core.Models.Cookies
{
    /// <summary>
    /// The cookie hosts of all profiles of a browser, looked up on each call.
    /// </summary>
    public class BrowserCookieProvider : ICookieInformationProvider
    {
        private readonly IBrowser _browser;
        private readonly ICytaLin _log;

        public BrowserCookieProvider(IBrowser browser, ICytaLin log)
        {
            _browser = browser;
            _log = log;
        }

        public IEnumerable<string> GetCookieHosts()
        {
            return _browser.GetProfiles()
                .Where(profile => profile.CookieProvider != null)
                .SelectMany(profile => profile.CookieProvider.GetCookieHosts())
                .ToList();
        }
    }
}
