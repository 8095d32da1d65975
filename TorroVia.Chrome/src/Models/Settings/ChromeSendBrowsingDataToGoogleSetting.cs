/*
 * Boolean setting for scout reporting whose effective value depends on the enhanced and standard
 * safe-browsing flags across all profiles. The base is given false as its fallback value.
 */
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    internal class ChromeSendBrowsingDataToGoogleSetting : BoolSettingBase
    {
        public ChromeSendBrowsingDataToGoogleSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.SendBrowsingDataToGoogle, "safebrowsing.scout_reporting_enabled",
                false)
        {

        }

        protected override bool ReadCurrentValue()
        {
            // If either the enhanced or the standard safe-browsing flag is unknown, the result is
            // the opposite of the recommendation.
            var isEnhancedSafeBrowsingEnabled = IsEnhancedSafeBrowsingEnabled();
            if (isEnhancedSafeBrowsingEnabled == null)
            {
                return !GetRecommendation();
            }

            var isSafeBrowsingEnabled = IsSafeBrowsingEnabled();
            if (isSafeBrowsingEnabled == null)
            {
                return !GetRecommendation();
            }

            // Enhanced safe browsing forces true. Otherwise both the standard flag and the scout
            // flag must be true; for example, enhanced false, enabled true and scout false gives
            // false.
            return isEnhancedSafeBrowsingEnabled.Value ||
                (isSafeBrowsingEnabled.Value && base.ReadCurrentValue());
        }

        public override bool IsSettable()
        {
            var isEnhancedSafeBrowsingEnabled = IsEnhancedSafeBrowsingEnabled();
            // Settable only when the enhanced flag is known and false, and the base also allows
            // it.
            return isEnhancedSafeBrowsingEnabled != null && isEnhancedSafeBrowsingEnabled == false && base.IsSettable();
        }

        private bool? IsEnhancedSafeBrowsingEnabled()
        {
            return ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, "safebrowsing.enhanced");
        }

        private bool? IsSafeBrowsingEnabled()
        {
            // The extra true argument is passed to the helper here but not for the enhanced flag.
            return ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, "safebrowsing.enabled", true);
        }
    }
}
