/*
 * Code-behind for a WPF user control; the constructor builds its whole content from the
 * accompanying markup.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    /// <summary>
    /// Interaktionslogik für BackupOverviewIcon.xaml
    /// </summary>
    public partial class BackupOverviewIcon : UserControl
    {
        public BackupOverviewIcon()
            => InitializeComponent();
    }
}
