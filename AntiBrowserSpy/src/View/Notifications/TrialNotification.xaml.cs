using System.Windows.Controls;
using AbNotification.Interface;

namespace AntiBrowserSpy.View.Notifications;

/// <summary>
/// Tray notification of the days left in the trial; its DataContext is a TrialNotificationViewModel.
/// </summary>
public partial class TrialNotification : UserControl, ICustomNotification
{
    public TrialNotification()
    {
        InitializeComponent();
    }
}
