namespace AntiBrowserSpy.Model
{
    /// <summary>
    /// The kind of dialog the shared MessageView shows; sets its header and colours.
    /// </summary>
    public enum MessageViewType
    {
        ActiveBrowserMessage,
        Advertisement,
        Assistant,
        BrowserCustomize,
        BrowserNotInstalledMessage,
        CleanupQuestion,
        CookieDetails,
        DeleteBackupMessage,
        DoneMessage,
        ExtensionWizard,
        OopsyDaisyMessage,
        OptimizeBrowserMessage,
        PasswordMessage,
        PreferenceSyncMessage,
        ScoreDetails,
        WorkInProgressMessage
    }
}
