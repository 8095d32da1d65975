/*
 * Maps two boolean preferences onto one three-state value. The value is 0 when tracking protection
 * is off, 1 when only the private-window preference (the setting's Name) is on, and 2 when the
 * general preference is on. Reading combines the values gathered across all profile setting files.
 * Writing sets the private-window, general and social-tracking preferences together in every
 * profile. Derived classes only choose the default used when reading the private-window
 * preference.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using System.Linq;

namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Base for the tracking content protection setting (disabled, private windows only, all windows).
    /// </summary>
    /// <seealso cref="IntSettingBase" />
    public abstract class GeckoTrackingProtectionTrackingContentSettingBase : IntSettingBase
    {
        /// <summary>
        /// Passed as the default when the private-window preference is read across the profiles.
        /// </summary>
        private readonly bool _pbModeDefaultValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoTrackingProtectionTrackingContentSettingBase" /> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        /// <param name="pbModeDefaultValue">if set to <c>true</c> private browsing is activated default.</param>
        protected GeckoTrackingProtectionTrackingContentSettingBase(GeckoBrowserBase browser,ICytaLin log, ISetting parentSetting, bool pbModeDefaultValue)
            : base(browser, parentSetting, log, SettingType.GeckoTrackingProtectionTrackingContent, @"privacy.trackingprotection.pbmode.enabled", 1, 1, 0)
        {
            _pbModeDefaultValue = pbModeDefaultValue;
        }

        /// <summary>
        /// Reads the current value.
        /// </summary>
        /// <returns></returns>
        protected override int ReadCurrentValue()
        {
            // When the helper returns null, the first possible value that differs from the
            // recommendation is returned, so the setting is shown as not recommended.
            var privateBrowsingEnabled = ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, Name, _pbModeDefaultValue);
            if (privateBrowsingEnabled == null)
            {
                return PossibleValuesHelper.GetValueList(ValueType).FirstOrDefault(x => x != GetRecommendation());
            }

            // The general preference is read with false as its default and handled the same way on
            // null.
            var trackingProtectionEnabled = ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, @"privacy.trackingprotection.enabled", false);
            
            if (trackingProtectionEnabled == null)
            {
                return PossibleValuesHelper.GetValueList(ValueType).FirstOrDefault(x => x != GetRecommendation());
            }

            // Example: private false and general false give 0.
            if (!privateBrowsingEnabled.Value && !trackingProtectionEnabled.Value)
            {
                return 0;
            }

            // Example: private true and general false give 1.
            if (privateBrowsingEnabled.Value && !trackingProtectionEnabled.Value)
            {
                return 1;
            }

            // The general preference on gives 2 whatever the private-window value is; for example,
            // private false and general true also give 2.
            return 2;
        }

        /// <summary>
        /// Writes the new value.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        protected override bool WriteNewValue(int newValue)
        {
            // Values outside 0 to 2 write nothing and return false.
            switch (newValue)
            {
                case 0:
                    return WriteDisabledState();
                case 1:
                    return WritePrivateState();
                case 2:
                    return WriteAllState();
            }

            return false;
        }

        /// <summary>
        /// The three writes are chained with &amp;&amp;, so the first profile-wide write that fails
        /// stops the rest and returns false. The same holds for the two methods below.
        /// </summary>
        private bool WriteAllState()
        {
            return ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, Name, true)
                   && ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, @"privacy.trackingprotection.enabled", true)
                   && ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, @"privacy.trackingprotection.socialtracking.enabled", true);
        }

        /// <summary>
        /// Turns off all three preferences, which reads back as 0.
        /// </summary>
        private bool WriteDisabledState()
        {
            return ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, Name, false)
                   && ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, @"privacy.trackingprotection.enabled", false)
                   && ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, @"privacy.trackingprotection.socialtracking.enabled", false);
        }

        /// <summary>
        /// Turns on only the private-window preference, which reads back as 1.
        /// </summary>
        private bool WritePrivateState()
        {
            return ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, Name, true)
                   && ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, @"privacy.trackingprotection.enabled", false)
                   && ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, @"privacy.trackingprotection.socialtracking.enabled", false);
        }
    }
}
