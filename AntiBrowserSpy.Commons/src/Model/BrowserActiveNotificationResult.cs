namespace AntiBrowserSpy.Commons.Model
{
    /// <summary>
    /// The answer to the notification about running browsers: every browser was closed meanwhile,
    /// or the user chose to close them, cancel, skip this session or ignore the browser.
    /// </summary>
    public enum BrowserActiveNotificationResult
    {
        AllBrowserClosed,
        Close,
        Cancel,
        Skip,
        Ignore
    }
}
