namespace AntiBrowserSpy.Shells
{
    /// <summary>
    /// The pages MainWindowViewModel.SelectedView can name.
    /// </summary>
    public enum ViewNames
    {
        DashboardView,
        BrowserSettingsListView,
        RecommendationSettingsListView,
        GuardView,
        ExtensionGalleryView,
        CleaningView,
        CookieDomainListView,
        RecommendationCleaningListView,
        CleaningSchedulerView,
        BackupView,
        DoCompleteBackupView,
        BackupSchedulerView,
        SettingsView,
        ApplicationSettingsView,
        SessionBrowserSelectionView,
        SupportedBrowsersView,
        DevView
    }
}
