/*
 * Data for the anonymized notification: a translated heading and subtext, read fresh on each
 * access, plus a browser icon control the creator assigns.
 */
namespace AntiBrowserSpy.Guard.ViewModel.ViewModels.StealthBrowser
{
    using AbDefault;

    internal class AnonymizedNotificationViewModel
    {
        public string Text => AbstractApplication.Language.GetTranslation("AntiBrowserSpy.Guard.StealthBrowser");
        public string Subtext => AbstractApplication.Language.GetTranslation("AntiBrowserSpy.Notification.Guard.Anonymized");
        public System.Windows.Controls.UserControl Icon { get; set; }
    }
}
