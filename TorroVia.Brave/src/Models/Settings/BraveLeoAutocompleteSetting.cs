/*
 * Ties the stored autocomplete-provider flag to the master switch "brave.autocomplete_enabled",
 * which is read across all profile setting files. The effective value is true only when both are
 * true. The setting is settable only while the master switch is on.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Brave.Models.Settings;

public sealed class BraveLeoAutocompleteSetting : BoolSettingBase
{
    private const string MasterSwitchName = "brave.autocomplete_enabled";

    public BraveLeoAutocompleteSetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(
        browser, parentSetting, log,
        SettingType.BraveLeoAutocomplete, "brave.ai_chat.autocomplete_provider_enabled", true)
    {
    }

    public override bool IsSettable()
    {
        // The && stops at a false master switch, so the base check is skipped.
        return IsMasterSwitchEnabled() && base.IsSettable();
    }

    public override bool IsSetToRecommendation(bool skipCache = false)
    {
        // Compares the current Value with the recommendation; skipCache is passed on to
        // GetRecommendation.
        return Value == GetRecommendation(skipCache);
    }

    protected override bool ReadCurrentValue()
    {
        return GetEffectiveValue(GetMasterSwitchValue(), base.ReadCurrentValue());
    }

    /// <summary>
    /// A missing master value counts as off: (null, true) gives false, (false, true) gives false,
    /// and (true, true) gives true.
    /// </summary>
    internal static bool GetEffectiveValue(bool? masterSwitchEnabled, bool storedValue)
    {
        return (masterSwitchEnabled ?? false) && storedValue;
    }

    private bool IsMasterSwitchEnabled()
    {
        return GetMasterSwitchValue() ?? false;
    }

    private bool? GetMasterSwitchValue()
    {
        return ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(
                _browser,
                MasterSwitchName,
                true);
    }
}
