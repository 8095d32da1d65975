namespace AntiBrowserSpy.Enums
{
    /// <summary>
    /// The dialogs the developer view can show.
    /// </summary>
    public enum MessageDialogDemo
    {
        ActiveBrowser,
        Assistant,
        BackupInProgress,
        BrowserCustomize,
        BrowserNotInstalled,
        CookieDetails,
        DeleteBackup,
        Done,
        EnterPassword,
        ExtensionWizard,
        HackCheckAdvertisement,
        OopsyDaisy,
        OptimizeBrowser,
        PreferenceSyncActive,
        RecommendationChangeInProgress,
        RestoreInProgress,
        ScoreDetails
    }
}
