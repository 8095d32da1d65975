using AlbeLix.Models;
using AlbeLix.Models.Enums;

namespace AntiBrowserSpy.Commons.Services
{
    /// <summary>
    /// Anything but a full (paid) registration is unpaid and gets the free edition's limits: one
    /// browser per session, no stealth browser, no scheduled backup or cleanup, and PRO badges and
    /// a buy button. The co-brand edition has neither backup nor stealth browser.
    /// </summary>
    public sealed class ApplicationVariantInfoProvider : IAppVariantInfoProvider
    {
        private const string _appNameSuffixKey = "ProVersionAppender";

        public string AppDisplayName { get; }

        public string AppNameSuffix { get; }

        public bool IsUnpaid { get; }

        public bool AreProBadgesVisible => IsUnpaid;

        public bool ShowBuyFullVersionButton => IsUnpaid;

        /// <summary>
        /// The stealth browser is the extension an edition may lack.
        /// </summary>
        public bool HasAnyUnrestrictedExtensions => Capabilities.CanUseStealthBrowser;

        public VariantCapabilities Capabilities { get; }

        public ApplicationVariantInfoProvider(AppInformation appInformation, bool isCoBrand, ApplicationType applicationType)
        {
            IsUnpaid = applicationType != ApplicationType.Full;
            AppNameSuffix = GetAppNameSuffix(appInformation);
            AppDisplayName = string.IsNullOrEmpty(AppNameSuffix) ? appInformation.Title : $"{appInformation.Title} {AppNameSuffix}";
            Capabilities = new VariantCapabilities(
                canUseMultipleBrowsers: !IsUnpaid,
                canUseStealthBrowser: !IsUnpaid && !isCoBrand,
                canUseBackup: !isCoBrand,
                canScheduleBackupAndCleanup: !IsUnpaid);
        }

        /// <summary>
        /// The suffix the program's settings give (ProVersionAppender), e.g. for the splash screen's
        /// name; empty when they give none.
        /// </summary>
        public static string GetAppNameSuffix(AppInformation appInformation)
        {
            return appInformation.AdditionalParameters.TryGetValue(_appNameSuffixKey, out var suffix) && suffix != null ? suffix : string.Empty;
        }
    }
}
