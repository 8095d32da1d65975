using System.Windows.Controls;
using AbNotification.Interface;

namespace AntiBrowserSpy.View.Notifications.BrowserCheck;

/// <summary>
/// Tray notification listing the settings that were optimized; its DataContext is an OptimizedNotificationViewModel, or the OptimizeNotificationViewModel it follows.
/// </summary>
public partial class OptimizedNotification : UserControl, ICustomNotification
{
    public OptimizedNotification()
    {
        InitializeComponent();
    }
}
