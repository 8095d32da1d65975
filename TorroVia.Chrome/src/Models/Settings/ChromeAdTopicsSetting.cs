/*
 * Boolean setting for the topics flag that also takes the profiles' consent decision flag into
 * account. Reading treats a missing consent decision as a special case, and writing marks the
 * decision as made.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public sealed class ChromeAdTopicsSetting : BoolSettingBase
    {
        public ChromeAdTopicsSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.AdTopics, "privacy_sandbox.m1.topics_enabled")
        {

        }

        protected override bool ReadCurrentValue()
        {
            var isConsentGiven = IsConsentGivenEnabled();
            if (isConsentGiven == null)
            {
                // With no consent decision value found, the result is the opposite of the
                // recommendation.
                return !GetRecommendation();
            }

            // If no consent decision was made, this reads true; otherwise it returns the stored
            // topics flag.
            return !isConsentGiven.Value || base.ReadCurrentValue();
        }

        protected override bool WriteNewValue(bool newValue)
        {
            // The && short-circuits, so consent_decision_made is written to all profiles only
            // after the base write succeeds.
            bool writeSettingSuccess = base.WriteNewValue(newValue) && ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(
                _browser, "privacy_sandbox.m1.consent_decision_made", true);

            return writeSettingSuccess;
        }

        private bool? IsConsentGivenEnabled()
        {
            return ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(
                _browser, "privacy_sandbox.m1.consent_decision_made");
        }

    }
}
