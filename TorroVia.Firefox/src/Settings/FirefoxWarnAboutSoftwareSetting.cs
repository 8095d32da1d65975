/*
 * Treats unwanted-software warnings as a pair of prefs:
 * browser.safebrowsing.downloads.remote.block_uncommon goes through BoolSettingBase, and
 * block_potentially_unwanted goes directly through ProfileSettingHelper. The setting reads as on
 * only when both are on, and writes target both prefs.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Helper;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models.Settings
{
    internal class FirefoxWarnAboutSoftwareSetting : BoolSettingBase
    {
        public FirefoxWarnAboutSoftwareSetting(FirefoxBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.FirefoxWarnAboutSoftware, "browser.safebrowsing.downloads.remote.block_uncommon", true)
        {
        }

        protected override bool ReadCurrentValue()
        {
            var blockPotentially = IsBlockPotentiallyUnwanted();

            if (blockPotentially == null)
            {
                // A null from block_potentially_unwanted yields the opposite of the
                // recommendation, so the setting shows as differing from it.
                return !GetRecommendation(false);
            }

            return base.ReadCurrentValue() && blockPotentially.Value;
        }

        protected override bool WriteNewValue(bool newValue)
        {
            // Short-circuit &&: if the base write returns false, block_potentially_unwanted is not
            // written.
            return base.WriteNewValue(newValue) && ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, "browser.safebrowsing.downloads.remote.block_potentially_unwanted", newValue);
        }

        private bool? IsBlockPotentiallyUnwanted()
        {
            return ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, "browser.safebrowsing.downloads.remote.block_potentially_unwanted", true);
        }
    }
}
