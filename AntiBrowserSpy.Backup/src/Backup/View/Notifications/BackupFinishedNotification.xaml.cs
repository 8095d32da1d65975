namespace AntiBrowserSpy.Backup.View.Notifications
{
    using System.Windows.Controls;
    using AbNotification.Interface;

    /// <summary>
    /// Tray notification shown when the scheduled backup is done; its DataContext is a
    /// BackupFinishedNotificationViewModel.
    /// </summary>
    public partial class BackupFinishedNotification : UserControl, ICustomNotification
    {
        public BackupFinishedNotification()
        {
            InitializeComponent();
        }
    }
}
