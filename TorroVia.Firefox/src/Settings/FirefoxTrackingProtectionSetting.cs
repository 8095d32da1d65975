/*
 * Exposes browser.contentblocking.category, a string pref, as an int setting by mapping between
 * its text and TrackingProtectionState values. Both ReadCurrentValue and WriteNewValue are
 * overridden to go through ProfileSettingHelper's string methods, so the key passed to the base is
 * not used by them. Reading parses the pref's text into an enum value, and writing turns the enum
 * member's name into lower-case text.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Helper;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using System;
using System.Linq;

namespace TorroVia.Firefox.Models.Settings
{
    internal class FirefoxTrackingProtectionSetting : IntSettingBase
    {
        public FirefoxTrackingProtectionSetting(FirefoxBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.FirefoxTrackingProtection, "FirefoxTrackingProtection", 0, 0, -1)
        {
        }

        protected override int ReadCurrentValue()
        {
            var currentValue = ProfileSettingHelper.GetStringSettingValueFromAllProfileSettingFiles(_browser, "browser.contentblocking.category", "standard");

            if (currentValue == null)
            {
                // On null, returns the first listed value that differs from the recommendation, so
                // the setting reports as not matching it. If no value differs, FirstOrDefault
                // gives 0.
                return PossibleValuesHelper.GetValueList(ValueType).FirstOrDefault(x => x != (int)GetRecommendation(false));
            }

            return StringToValue(currentValue);
        }

        protected override bool WriteNewValue(int newValue)
        {
            return ProfileSettingHelper.WriteStringSettingToAllProfileSettingFiles(_browser, "browser.contentblocking.category", ValueToString(newValue));
        }

        private int StringToValue(string value)
        {
            try
            {
                TrackingProtectionState track;

                // Matching ignores case, so "strict" and "Strict" parse alike. Text that does not
                // parse gives FallbackValue.
                if (Enum.TryParse(value, true, out track))
                {
                    return (int)track;
                }

                return FallbackValue;
            }
            catch (ArgumentException ex)
            {
                _log.Error($"Error while getting value from string '{value}'", ex);
                return FallbackValue;
            }
        }

        private string ValueToString(int value)
        {
            TrackingProtectionState tpValue;

            try
            {
                // Casting an int to an enum does not check that the value is a defined member. For
                // an undefined value, ToString yields its digits.
                tpValue = (TrackingProtectionState)value;
            }
            catch
            {
                tpValue = (TrackingProtectionState)FallbackValue;
            }

            // Lowercased so the written text matches the pref's form; for example, a member named
            // Strict would be written as "strict".
            return tpValue.ToString().ToLower();
        }
    }
}
