/*
 * Code-behind for a WPF user control whose content is all markup.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    public partial class GlobalIcon : UserControl
    {
        public GlobalIcon()
            => InitializeComponent();
    }
}
