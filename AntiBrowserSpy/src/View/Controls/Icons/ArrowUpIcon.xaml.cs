/*
 * Code-behind that only loads the control's XAML content on construction.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Controls.Icons
{
    public partial class ArrowUpIcon : UserControl
    {
        public ArrowUpIcon()
        {
            InitializeComponent();
        }
    }
}
