/*
 * Gives TOnline profiles the Gecko cookie provider unchanged, passing path and log straight
 * through.
 */
using CytaLin.Commons.Interfaces;
using TorroVia.Gecko.Models;

namespace TorroVia.TOnline.Models;

public sealed class TOnlineProfileCookieProvider : GeckoProfileCookieProvider
    {
        public TOnlineProfileCookieProvider(string profilePath, ICytaLin log) : base(profilePath,log)
        { }
    }
