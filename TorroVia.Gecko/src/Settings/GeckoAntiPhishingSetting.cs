using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// AntiPhishing settings in GECKO Browsers
    /// </summary>
    /// <seealso cref="TorroVia.Core.Models.BoolSettingBase" />
    public sealed class GeckoAntiPhishingSetting : BoolSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoAntiPhishingSetting"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoAntiPhishingSetting(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(browser, parentSetting, log, SettingType.GeckoAntiPhishing,  @"browser.safebrowsing.phishing.enabled", true)
        {
        }

        /// <summary>
        /// Reads the current value from the specified browser.
        /// </summary>
        /// <returns></returns>
        protected override bool ReadCurrentValue()
        {
            // This setting combines the phishing pref (the base name) with
            // browser.safebrowsing.malware.enabled. A missing malware pref defaults to true.
            var blockMalwareStatus = IsBlockMalwareEnabled();
            if (blockMalwareStatus == null)
            {
                // A null result from the helper is reported as the value that is not recommended.
                return !GetRecommendation();
            }

            // True only when both malware and phishing blocking are enabled.
            return blockMalwareStatus.Value && base.ReadCurrentValue();
        }

        /// <summary>
        /// Writes the new value to the specified browser.
        /// </summary>
        /// <param name="newValue">if set to <c>true</c> [new value].</param>
        /// <returns>
        /// Indicates, whether the operation was successfully
        /// </returns>
        protected override bool WriteNewValue(bool newValue)
        {
            // The malware pref is written only after the phishing write succeeded. A failure there
            // leaves the two prefs different.
            return base.WriteNewValue(newValue) && ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, @"browser.safebrowsing.malware.enabled", newValue);
        }

        private bool? IsBlockMalwareEnabled()
        {
            return ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, @"browser.safebrowsing.malware.enabled", true);
        }
    }
}
