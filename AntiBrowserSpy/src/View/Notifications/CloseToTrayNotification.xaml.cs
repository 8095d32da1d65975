using System.Windows.Controls;
using AbNotification.Interface;

namespace AntiBrowserSpy.View.Notifications;

/// <summary>
/// Tray notification that the program keeps running in the tray; its DataContext is a CloseToTrayNotificationViewModel.
/// </summary>
public partial class CloseToTrayNotification : UserControl, ICustomNotification
{
    public CloseToTrayNotification()
    {
        InitializeComponent();
    }
}
