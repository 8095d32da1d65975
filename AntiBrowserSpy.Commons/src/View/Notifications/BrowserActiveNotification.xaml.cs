using System.Windows.Controls;
using AbNotification.Interface;

namespace AntiBrowserSpy.Commons.View.Notifications;

/// <summary>
/// Tray notification that lists the running browsers and offers to close them; its DataContext is
/// a BrowserActiveNotificationViewModel.
/// </summary>
public partial class BrowserActiveNotification : UserControl, ICustomNotification
{
    public BrowserActiveNotification()
    {
        InitializeComponent();
    }
}
