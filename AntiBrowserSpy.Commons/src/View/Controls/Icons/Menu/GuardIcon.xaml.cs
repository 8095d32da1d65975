using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons.Menu
{
    /// <summary>
    /// Interaction logic for GuardIcon.xaml
    /// </summary>
    public partial class GuardIcon : UserControl
    {
        /// <summary>
        /// Loads the XAML markup; without this call the control renders empty.
        /// </summary>
        public GuardIcon()
        {
            InitializeComponent();
        }
    }
}
