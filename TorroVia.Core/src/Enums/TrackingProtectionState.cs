namespace TorroVia.Core.Enums
{
    /// <summary>
    /// Values of the Gecko pref browser.contentblocking.category; the lower-cased names are the
    /// strings stored in prefs.js.
    /// </summary>
    public enum TrackingProtectionState
    {
        Standard = 0,
        Strict = 1,
        Custom = 2
    }
}
