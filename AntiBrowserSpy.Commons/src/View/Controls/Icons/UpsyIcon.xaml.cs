/*
 * WPF user control whose only code loads its XAML markup.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons
{
    /// <summary>
    /// Interaktionslogik für UpsyIcon.xaml
    /// </summary>
    public partial class UpsyIcon : UserControl
    {
        public UpsyIcon()
        {
            // Builds the XAML-declared content; without it the icon stays blank.
            InitializeComponent();
        }
    }
}
