using System.ComponentModel;

namespace TorroVia.Core.Enums
{
    // The value enums PossibleValuesHelper hands out: their member names are translation keys, and
    // a type with two members or fewer is shown as a toggle.

    /// <summary>
    /// Values of every bool setting.
    /// </summary>
    public enum ToggleState
    {
        Off = 0,
        On = 1
    }

    /// <summary>
    /// Chromium pref webrtc.ip_handling_policy; the description is the string stored in the pref.
    /// </summary>
    public enum WebRtcIpHandlingPolicy
    {
        [Description("default")] Default = 0,
        [Description("default_public_and_private_interfaces")] DefaultPublicAndPrivateInterfaces = 1,
        [Description("default_public_interface_only")] DefaultPublicInterfaceOnly = 2,
        [Description("disable_non_proxied_udp")] DisableNonProxiedUdp = 3
    }

    /// <summary>
    /// Edge enhanced tracking prevention level.
    /// </summary>
    public enum TrackingPreventionLevel
    {
        Disabled = 0,
        Basic = 1,
        Balanced = 2,
        Strict = 3
    }

    /// <summary>
    /// Gecko tracking content protection: off, in private windows only, in all windows.
    /// </summary>
    public enum TrackingContentProtection
    {
        Disabled = 0,
        PrivateWindowsOnly = 1,
        AllWindows = 2
    }

    /// <summary>
    /// Gecko pref network.http.sendRefererHeader.
    /// </summary>
    public enum ReferrerHeaderPolicy
    {
        Never = 0,
        OnLinkClick = 1,
        Always = 2
    }

    /// <summary>
    /// Gecko pref browser.sessionstore.interval in milliseconds.
    /// </summary>
    public enum SessionStoreInterval
    {
        FifteenSeconds = 15000,
        ThirtyMinutes = 1800000
    }

    /// <summary>
    /// Gecko pref network.cookie.cookieBehavior.
    /// </summary>
    public enum CookieBehavior
    {
        AcceptAll = 0,
        RejectThirdParty = 1,
        RejectAll = 2,
        RejectThirdPartyUnvisited = 3,
        RejectTrackers = 4
    }
}
