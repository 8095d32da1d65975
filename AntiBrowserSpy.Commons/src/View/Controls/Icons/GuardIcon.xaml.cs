using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    /// <summary>
    /// Interaction logic for GuardIcon.xaml
    /// </summary>
    public partial class GuardIcon : UserControl
    {
        public GuardIcon()
        {
            // Loads the paired XAML; named paths stay null until this call returns.
            InitializeComponent();
        }
    }
}
