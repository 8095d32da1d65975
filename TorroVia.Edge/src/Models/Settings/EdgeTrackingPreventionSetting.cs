/*
 * Maps a four-level tracking-prevention value (0 Disabled, 1 Basic, 2 Best, 3 Strict) onto three
 * profile preferences kept through the all-profile helpers: an enabled flag, the user_pref level
 * handled by the base class, and a strict-in-private flag. Reading rebuilds the level from all
 * three, and writing splits it back apart.
 */
using System.Linq;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Edge.Models.Settings;

/// <summary>
///     value = 0 -> "Disabled" translate into
///     - enhanced_tracking_prevention.user_pref = 0
///     - enhanced_tracking_prevention.enabled = false
///     value = 1 -> "Basic" translate into
///     - enhanced_tracking_prevention.user_pref = 1
///     - enhanced_tracking_prevention.enabled = true
///     - tracking_prevention.strict_inprivate = false
///     value = 2 -> "Best" translate into
///     - enhanced_tracking_prevention.user_pref = 2
///     - enhanced_tracking_prevention.enabled = true
///     - tracking_prevention.strict_inprivate = false
///     value = 3 -> "Strict" translate into
///     - enhanced_tracking_prevention.user_pref = 2
///     - enhanced_tracking_prevention.enabled = true
///     - tracking_prevention.strict_inprivate = true
/// </summary>
internal class EdgeTrackingPreventionSetting : IntSettingBase
{
    private readonly string _enabledSettingString = "enhanced_tracking_prevention.enabled";
    private readonly string _useStrictInPrivateString = "tracking_prevention.strict_inprivate";

    public EdgeTrackingPreventionSetting(IBrowser browser, ICytaLin log, ISetting parentSetting) :
        base(browser, parentSetting, log, SettingType.TrackingPrevention, "enhanced_tracking_prevention.user_pref", 2,
            2, 0)
    {
    }

    protected override int ReadCurrentValue()
    {
        var enabled =
            ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, _enabledSettingString, true);

        // A null enabled flag yields the first possible value that differs from the
        // recommendation, so a recommendation must exist; if no such value exists, FirstOrDefault
        // gives 0.
        if (enabled == null)
        {
            return PossibleValuesHelper.GetValueList(ValueType).FirstOrDefault(x => x != GetRecommendation(false)!.Value);
        }

        if (!(bool)enabled)
        {
            return 0;
        }

        var value = base.ReadCurrentValue();
        // Only user_pref 2 can become Strict: 2 with strict_inprivate true reads as 3, and 2 with
        // it false stays 2.
        if (value == 2 &&
            ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, _useStrictInPrivateString, true) == true)
        {
            return 3;
        }

        return value;
    }

    protected override bool WriteNewValue(int newValue)
    {
        // Disabling writes only the enabled flag, leaving user_pref and strict_inprivate as they
        // were.
        if (newValue == 0)
        {
            return ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, _enabledSettingString, false);
        }

        // &= does not short-circuit, so all three writes run and any single failure makes the
        // result false. For example, 1 writes enabled true, user_pref 1 and strict_inprivate
        // false.
        var res = ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, _enabledSettingString, true);
        // Strict is stored in user_pref as 2, as the class summary lists.
        res &= base.WriteNewValue(newValue == 3 ? 2 : newValue);
        res &= ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, _useStrictInPrivateString,
            newValue == 3);

        return res;
    }
}
