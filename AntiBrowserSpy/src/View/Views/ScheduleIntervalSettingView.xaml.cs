/*
 * Code-behind for a WPF user control, adding no behaviour beyond its XAML markup.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    ///     Interaction logic for ScheduleIntervalSettingView.xaml
    /// </summary>
    public partial class ScheduleIntervalSettingView : UserControl
    {
        public ScheduleIntervalSettingView()
        {
            // Loads the matching XAML; without this call no child elements exist.
            InitializeComponent();
        }
    }
}
