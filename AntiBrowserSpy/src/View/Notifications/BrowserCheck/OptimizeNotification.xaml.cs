using System.Windows.Controls;
using AbNotification.Interface;

namespace AntiBrowserSpy.View.Notifications.BrowserCheck;

/// <summary>
/// Tray notification listing the settings a browser check found not optimized; its DataContext is an OptimizeNotificationViewModel.
/// </summary>
public partial class OptimizeNotification : UserControl, ICustomNotification
{
    public OptimizeNotification()
    {
        InitializeComponent();
    }
}
