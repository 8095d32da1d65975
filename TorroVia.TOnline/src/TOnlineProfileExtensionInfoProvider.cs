/*
 * Reuses the Gecko extension info provider for TOnline profiles, fixing the browser type to
 * TOnline and forwarding path and log.
 */
using TorroVia.Core.Enums;
using CytaLin.Commons.Interfaces;
using TorroVia.Gecko.Models;

namespace TorroVia.TOnline.Models;

public sealed class TOnlineProfileExtensionInfoProvider : GeckoProfileExtensionInfoProvider
    {
        public TOnlineProfileExtensionInfoProvider(string profilePath, ICytaLin log) : base(profilePath, BrowserType.TOnline, log)
        { }
    }
