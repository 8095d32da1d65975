namespace AntiBrowserSpy.Backup.ViewModel.ViewModels
{
    using AbLanguage.Interface;

    /// <summary>
    /// Represents the backup finished notification and decides, wich text to show based on the parameters.
    /// </summary>
    internal sealed class BackupFinishedNotificationViewModel
    {
        private readonly ILanguage _language;

        /// <summary>
        /// Both texts are looked up on every read, so they follow the current language. The suffix
        /// is captured once, at construction.
        /// </summary>
        public string Text => _language.GetTranslation("AntiBrowserSpy.Backup.AppName");

        public string Subtext => _language.GetTranslation("AntiBrowserSpy.Notification.Backup.BackupDone");

        public string AppNameSuffix { get; }

        public BackupFinishedNotificationViewModel(
            ILanguage language,
            AntiBrowserSpy.Commons.Services.IAppVariantInfoProvider appVariantInfoProvider)
        {
            _language = language;
            AppNameSuffix = appVariantInfoProvider.AppNameSuffix;
        }
    }
}
