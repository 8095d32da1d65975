namespace AntiBrowserSpy.Cleanup.View.Notifications
{
    using System.Windows.Controls;
    using AbNotification.Interface;

    /// <summary>
    /// Tray notification shown when the scheduled cleanup is done; its DataContext is a
    /// CleaningFinishedNotificationViewModel with one result per browser and data type.
    /// </summary>
    public partial class CleaningFinishedNotification : UserControl, ICustomNotification
    {
        public CleaningFinishedNotification()
        {
            InitializeComponent();
        }
    }
}
