using System;
using System.Collections.Generic;
using System.Linq;
using TorroVia.Core.Enums;

namespace TorroVia.Core.Helpers
{
    /// <summary>
    /// The value enum of each setting type. Every setting not listed is a bool setting with the
    /// values of ToggleState.
    /// </summary>
    public static class PossibleValuesHelper
    {
        private static readonly Dictionary<SettingType, Type> _valueTypes = new Dictionary<SettingType, Type>
        {
            { SettingType.WebRtcIpHandlingPolicy, typeof(WebRtcIpHandlingPolicy) },
            { SettingType.TrackingPrevention, typeof(TrackingPreventionLevel) },
            { SettingType.GeckoTrackingProtection, typeof(TrackingProtectionState) },
            { SettingType.GeckoTrackingProtectionTrackingContent, typeof(TrackingContentProtection) },
            { SettingType.GeckoReferrerHeader, typeof(ReferrerHeaderPolicy) },
            { SettingType.GeckoSessionStoreInterval, typeof(SessionStoreInterval) },
            { SettingType.BlockImportantCookiesFromTrackers, typeof(CookieBehavior) }
        };

        public static Type GetValueType(SettingType settingType)
        {
            return _valueTypes.TryGetValue(settingType, out var type) ? type : typeof(ToggleState);
        }

        public static IEnumerable<int> GetValueList(Type valueType)
        {
            return Enum.GetValues(valueType).Cast<object>().Select(Convert.ToInt32).ToList();
        }

        /// <summary>
        /// A setting type with two values or fewer is switched on and off, and its recommendation
        /// is a bool.
        /// </summary>
        public static bool IsBoolSetting(this SettingType settingType)
        {
            return Enum.GetValues(GetValueType(settingType)).Length <= 2;
        }
    }
}
