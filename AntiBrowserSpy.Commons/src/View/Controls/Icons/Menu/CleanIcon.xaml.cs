using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons.Menu
{
    /// <summary>
    /// Interaction logic for CleanIcon.xaml
    /// </summary>
    public partial class CleanIcon : UserControl
    {
        /// <summary>
        /// Loads the XAML markup; without this call the control renders empty.
        /// </summary>
        public CleanIcon()
        {
            InitializeComponent();
        }
    }
}
