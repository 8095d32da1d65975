namespace AntiBrowserSpy.Commons.Services
{
    /// <summary>
    /// The features an edition may use.
    /// </summary>
    public sealed class VariantCapabilities
    {
        public bool CanUseMultipleBrowsers { get; }

        public bool CanUseStealthBrowser { get; }

        public bool CanUseBackup { get; }

        public bool CanScheduleBackupAndCleanup { get; }

        public VariantCapabilities(bool canUseMultipleBrowsers, bool canUseStealthBrowser, bool canUseBackup, bool canScheduleBackupAndCleanup)
        {
            CanUseMultipleBrowsers = canUseMultipleBrowsers;
            CanUseStealthBrowser = canUseStealthBrowser;
            CanUseBackup = canUseBackup;
            CanScheduleBackupAndCleanup = canScheduleBackupAndCleanup;
        }
    }
}
