/*
 * Menu icon as a WPF user control whose code only loads its markup.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons.Menu
{
    /// <summary>
    /// Interaction logic for AntiSpionageIcon.xaml
    /// </summary>
    public partial class AntiSpionageIcon : UserControl
    {
        public AntiSpionageIcon()
        {
            // Instantiates the XAML-declared content, so the icon draws nothing without this call.
            InitializeComponent();
        }
    }
}
