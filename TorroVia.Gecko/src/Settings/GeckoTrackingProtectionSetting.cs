using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using System;
using System.Linq;

namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Privacy Tracking protection in GECKO browsers
    /// </summary>
    /// <seealso cref="IntSettingBase" />
    public class GeckoTrackingProtectionSetting : IntSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoTrackingProtectionSetting"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoTrackingProtectionSetting(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(browser, parentSetting, log, SettingType.GeckoTrackingProtection, @"FirefoxTrackingProtection", 0, 0, -1)
        {
        }

        /// <summary>
        /// Reads the current value.
        /// </summary>
        /// <returns></returns>
        protected override int ReadCurrentValue()
        {
            // The value comes from browser.contentblocking.category, not from the name passed to
            // the base class. A missing pref means "standard".
            var trackingProtectionStringValue = ProfileSettingHelper.GetStringSettingValueFromAllProfileSettingFiles(_browser, @"browser.contentblocking.category", "standard");
            
            if (trackingProtectionStringValue == null)
            {
                // A null result is reported as the first possible value that differs from the
                // recommendation.
                return PossibleValuesHelper.GetValueList(ValueType).FirstOrDefault(x => x != GetRecommendation());
            }

            return StringToValue(trackingProtectionStringValue);
        }

        /// <summary>
        /// Writes the new value.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        protected override bool WriteNewValue(int newValue)
        {
            // Only the category string is written. The individual blocking prefs are left as they
            // are.
            return ProfileSettingHelper.WriteStringSettingToAllProfileSettingFiles(_browser, @"browser.contentblocking.category", ValueToString(newValue));
        }
        
        #region helper methods

        #region type conversion

        private int StringToValue(string value)
        {
            try
            {
                // Parsing ignores case, so "Strict" and "strict" map to the same member. Unknown
                // strings give FallbackValue.
                return Enum.TryParse(value, true, out TrackingProtectionState trackingProtectionState) ? (int)trackingProtectionState : FallbackValue;
            }
            catch (ArgumentException ex)
            {
                _log.Error($@"Error while getting value from string '{value}'", ex);
                return FallbackValue;
            }
        }

        /// <summary>
        /// Maps the int value to string
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string ValueToString(int value)
        {
            TrackingProtectionState state;
            try
            {
                state = (TrackingProtectionState)value;
            }
            catch
            {
                state = (TrackingProtectionState)FallbackValue;
            }
            
            // The enum member name is lower-cased to match the category strings read above.
            return state.ToString().ToLower();
        }

        #endregion

        #endregion
    }
}
