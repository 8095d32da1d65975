/*
 * Ties the boolean preference privacy.trackingprotection.cryptomining.enabled to the
 * BlockCryptocurrencyMining setting type under a given parent setting, passing false as the final
 * base argument.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.TOnline.Models.Settings;

public class TOnlineTrackingProtectionCryptominingSetting : BoolSettingBase
    {
        public TOnlineTrackingProtectionCryptominingSetting(TOnlineBrowser browser, ICytaLin log,ISetting parentSetting) : base(browser, parentSetting, log, SettingType.BlockCryptocurrencyMining,
            "privacy.trackingprotection.cryptomining.enabled", false)
        {}
    }
