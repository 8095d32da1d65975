/*
 * Treats phishing protection as a pair of prefs: browser.safebrowsing.phishing.enabled goes
 * through BoolSettingBase, and browser.safebrowsing.malware.enabled goes directly through
 * ProfileSettingHelper. The setting reads as on only when both are on, and a write sets both to
 * the same value.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Helper;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models.Settings
{
    internal class FirefoxAntiPhishingSetting : BoolSettingBase
    {
        public FirefoxAntiPhishingSetting(IBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.FirefoxAntiPhishingSetting, "browser.safebrowsing.phishing.enabled", true)
        {
        }

        protected override bool ReadCurrentValue()
        {
            var blockMalwareEnabled = IsBlockMalwareEnabled();

            if (blockMalwareEnabled == null)
            {
                // When the malware pref yields null, the result is the opposite of the
                // recommendation, so the setting shows as differing from it.
                return !GetRecommendation(false);
            }

            return blockMalwareEnabled.Value && base.ReadCurrentValue();
        }

        protected override bool WriteNewValue(bool newValue)
        {
            // Uses a non-short-circuit &, so the malware pref is written even when the base write
            // returns false.
            return base.WriteNewValue(newValue) & ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, "browser.safebrowsing.malware.enabled", newValue);
        }

        private bool? IsBlockMalwareEnabled()
        {
            return ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, "browser.safebrowsing.malware.enabled", true);
        }
    }
}
