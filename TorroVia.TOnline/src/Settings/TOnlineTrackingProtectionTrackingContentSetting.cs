/*
 * Gives the TOnline browser the Gecko tracking-content setting; no preference key is named here,
 * and the base takes log before parent, then false.
 */
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Interfaces;
using TorroVia.Gecko.Models;
using TorroVia.Gecko.Models.Settings;

namespace TorroVia.TOnline.Models.Settings;

public class TOnlineTrackingProtectionTrackingContentSetting : GeckoTrackingProtectionTrackingContentSettingBase
    {
        public TOnlineTrackingProtectionTrackingContentSetting(TOnlineBrowser browser, ICytaLin log,
            ISetting parentSetting) : base(browser, log, parentSetting, false)
        {
        }
    }
