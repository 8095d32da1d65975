namespace AntiBrowserSpy.Enums
{
    /// <summary>
    /// The tray notifications the developer view can show.
    /// </summary>
    public enum TrayNotificationDemo
    {
        CloseToTray,
        ScoreReminder,
        SessionBrowserPending,
        Trial
    }
}
