using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;


namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Warn about unwanted software in GECKO Browsers
    /// </summary>
    /// <seealso cref="BoolSettingBase" />
    public class GeckoWarnAboutSoftwareSetting : BoolSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoWarnAboutSoftwareSetting"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoWarnAboutSoftwareSetting(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting) : base(browser, parentSetting, log, SettingType.GeckoWarnAboutFlash,  @"browser.safebrowsing.downloads.remote.block_uncommon", true)
        {

        }

        /// <summary>
        /// Reads the current value from the specified browser.
        /// </summary>
        /// <returns></returns>
        protected override bool ReadCurrentValue()
        {
            // This setting covers two prefs: block_uncommon (the base name) and
            // block_potentially_unwanted.
            var state = IsBlockPotentiallyUnwanted();

            if (state == null)
            {
                // A null result from the helper is reported as the value that is not recommended.
                return !GetRecommendation();
            }

            // True only when both prefs are true.
            return base.ReadCurrentValue() && state.Value;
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
            // The second pref is written only if the first write succeeded. A failure in the
            // second write leaves the two prefs out of step.
            return base.WriteNewValue(newValue) && ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, @"browser.safebrowsing.downloads.remote.block_potentially_unwanted", newValue);
        }
        #region helper methods

        private bool? IsBlockPotentiallyUnwanted()
        {
            return ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, @"browser.safebrowsing.downloads.remote.block_potentially_unwanted", true);
        }
        #endregion
    }
}
