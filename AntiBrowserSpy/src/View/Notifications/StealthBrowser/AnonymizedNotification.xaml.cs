using System.Windows.Controls;
using AbNotification.Interface;

namespace AntiBrowserSpy.View.Notifications.StealthBrowser;

/// <summary>
/// Tray notification that a browser was started anonymized; its DataContext is an AnonymizedNotificationViewModel.
/// </summary>
public partial class AnonymizedNotification : UserControl, ICustomNotification
{
    public AnonymizedNotification()
    {
        InitializeComponent();
    }
}
