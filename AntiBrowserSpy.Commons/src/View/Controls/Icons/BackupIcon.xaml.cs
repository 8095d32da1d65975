/*
 * Code-behind for a WPF user control whose content comes entirely from its markup.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    /// <summary>
    /// Interaktionslogik für BackupIcon.xaml
    /// </summary>
    public partial class BackupIcon : UserControl
    {
        public BackupIcon()
            => InitializeComponent();
    }
}
