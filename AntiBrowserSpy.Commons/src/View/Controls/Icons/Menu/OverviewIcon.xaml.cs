using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons.Menu
{
    /// <summary>
    /// Interaction logic for OverviewIcon.xaml
    /// </summary>
    public partial class OverviewIcon : UserControl
    {
        /// <summary>
        /// Loads the XAML markup; without this call the control renders empty.
        /// </summary>
        public OverviewIcon()
        {
            InitializeComponent();
        }
    }
}
