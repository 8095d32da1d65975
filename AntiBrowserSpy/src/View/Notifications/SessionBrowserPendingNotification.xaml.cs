using System.Windows.Controls;
using AbNotification.Interface;

namespace AntiBrowserSpy.View.Notifications;

/// <summary>
/// Tray notification that a browser still has to be chosen; its DataContext is a SessionBrowserPendingNotificationViewModel.
/// </summary>
public partial class SessionBrowserPendingNotification : UserControl, ICustomNotification
{
    public SessionBrowserPendingNotification()
    {
        InitializeComponent();
    }
}
