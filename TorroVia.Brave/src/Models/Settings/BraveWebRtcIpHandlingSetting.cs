/*
 * Treats the WebRTC IP handling policy as an int setting whose stored form is the enum description
 * string, kept in every profile setting file. Reads convert the stored string back to the enum,
 * and any unknown text becomes Default. Writes turn the int into its enum and then into its
 * description before writing to every profile file.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;
using System.Linq;

namespace TorroVia.Brave.Models.Settings;

public sealed class BraveWebRtcIpHandlingSetting : IntSettingBase
{
    private const string DefaultPolicyString = "default";

    public BraveWebRtcIpHandlingSetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(
        browser, parentSetting, log,
        SettingType.WebRtcIpHandlingPolicy, "webrtc.ip_handling_policy", (int)WebRtcIpHandlingPolicy.Default, (int)WebRtcIpHandlingPolicy.DisableNonProxiedUdp)
    {
    }

    /// <summary>
    /// Any text that matches no enum description, such as "foo", parses to Default.
    /// </summary>
    internal static WebRtcIpHandlingPolicy ParsePolicy(string value)
    {
        return EnumDescriptionHelper.TryParseDescription<WebRtcIpHandlingPolicy>(value, out var policy)
            ? policy
            : WebRtcIpHandlingPolicy.Default;
    }

    internal static string PolicyToString(WebRtcIpHandlingPolicy policy)
    {
        return EnumDescriptionHelper.GetDescription(policy);
    }

    protected override int ReadCurrentValue()
    {
        var policyString = ProfileSettingHelper.GetStringSettingValueFromAllProfileSettingFiles(
            _browser,
            Name,
            DefaultPolicyString);

        // A null result is reported as the first possible value that differs from the
        // recommendation, so it never reads as matching it; FirstOrDefault yields 0 if every
        // listed value equals the recommendation.
        if (policyString == null)
            return PossibleValuesHelper.GetValueList(ValueType).FirstOrDefault(x => x != (int)GetRecommendation());

        return (int)ParsePolicy(policyString);
    }

    protected override bool WriteNewValue(int newValue)
    {
        // The int is cast straight to the enum, so it must be one of the WebRtcIpHandlingPolicy
        // values.
        return ProfileSettingHelper.WriteStringSettingToAllProfileSettingFiles(_browser, Name, PolicyToString((WebRtcIpHandlingPolicy)newValue));
    }
}
