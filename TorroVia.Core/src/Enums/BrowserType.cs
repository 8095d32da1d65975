namespace TorroVia.Core.Enums
{
    /// <summary>
    /// The browsers the program knows. Lists of browsers are built from this enum; only Chrome,
    /// Firefox, Edge, Opera, Brave, TOnline and Vivaldi have a browser class, so list builders skip
    /// the types the browser factory returns null for.
    /// </summary>
    public enum BrowserType
    {
        Chrome,
        Firefox,
        Edge,
        Opera,
        Brave,
        TOnline,
        Vivaldi,
        GoogleChromeCanary,
        Chromium,
        ChromiumPortable,
        FirefoxPortable,
        FirefoxDeveloper,
        FirefoxPrivate,
        LibreWolf,
        Mullvad,
        Tor,
        MsEdgeLegacy
    }
}
