/*
 * Code-behind for a WPF user control with no logic beyond loading its markup in the constructor.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    /// <summary>
    /// Interaktionslogik für BrowserCheckIcon.xaml
    /// </summary>
    public partial class BrowserCheckIcon : UserControl
    {
        public BrowserCheckIcon()
            => InitializeComponent();
    }
}
