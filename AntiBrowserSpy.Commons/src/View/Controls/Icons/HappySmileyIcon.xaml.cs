/*
 * Code-behind for a markup-only WPF user control with no state or logic.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    public partial class HappySmileyIcon : UserControl
    {
        public HappySmileyIcon()
            => InitializeComponent();
    }
}
