/*
 * WPF user control with no code beyond loading its XAML-declared visual content.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    /// <summary>
    /// Interaction logic for StealthBrowserInactiveIcon.xaml
    /// </summary>
    public partial class StealthBrowserInactiveIcon : UserControl
    {
        public StealthBrowserInactiveIcon()
        {
            // Loads the markup-defined visuals; a control built without this call draws nothing.
            InitializeComponent();
        }
    }
}
