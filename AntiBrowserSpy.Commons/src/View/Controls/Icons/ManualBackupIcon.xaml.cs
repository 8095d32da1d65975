/*
 * WPF user control with no behaviour beyond loading its XAML markup.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    /// <summary>
    /// Interaction logic for ManualBackupIcon.xaml
    /// </summary>
    public partial class ManualBackupIcon : UserControl
    {
        public ManualBackupIcon()
        {
            // Creates the visual content declared in XAML; omitting it leaves the control blank.
            InitializeComponent();
        }
    }
}
