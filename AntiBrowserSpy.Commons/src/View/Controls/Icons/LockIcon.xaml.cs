/*
 * WPF user control whose code only loads its XAML markup.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    /// <summary>
    /// Interaktionslogik für LockIcon.xaml
    /// </summary>
    public partial class LockIcon : UserControl
    {
        public LockIcon()
        {
            // Builds the markup-defined visuals; without it the control shows nothing.
            InitializeComponent();
        }
    }
}
