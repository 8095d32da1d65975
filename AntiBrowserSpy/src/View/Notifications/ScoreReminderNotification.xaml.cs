using System.Windows.Controls;
using AbNotification.Interface;

namespace AntiBrowserSpy.View.Notifications;

/// <summary>
/// Tray notification that names the browsers whose score dropped; its DataContext is a ScoreReminderNotificationViewModel.
/// </summary>
public partial class ScoreReminderNotification : UserControl, ICustomNotification
{
    public ScoreReminderNotification()
    {
        InitializeComponent();
    }
}
