/*
 * Code-behind for a WPF user control whose constructor builds its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons.Menu
{
    /// <summary>
    /// Interaction logic for CookieManagerIcon.xaml
    /// </summary>
    public partial class CookieManagerIcon : UserControl
    {
        public CookieManagerIcon()
        {
            InitializeComponent();
        }
    }
}
