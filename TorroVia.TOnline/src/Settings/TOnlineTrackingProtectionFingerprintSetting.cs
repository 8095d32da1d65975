/*
 * Ties privacy.trackingprotection.fingerprinting.enabled to BlockFingerprinters as a boolean
 * setting beneath a parent; unlike the cryptomining setting, it passes true as the final base
 * argument.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.TOnline.Models.Settings
{
    /// <summary>
    /// Fingerprinting (kann Seiten verändern)
    /// </summary>
    internal class TOnlineTrackingProtectionFingerprintSetting : BoolSettingBase
    {
        public TOnlineTrackingProtectionFingerprintSetting(TOnlineBrowser browser, ICytaLin log,ISetting parentSetting) : base(browser,parentSetting, log, SettingType.BlockFingerprinters,
            "privacy.trackingprotection.fingerprinting.enabled", true)
        {}
    }
}
