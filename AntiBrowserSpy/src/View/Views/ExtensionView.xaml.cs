/*
 * Code-behind for a WPF user control that only builds its XAML layout when constructed.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    /// Interaktionslogik für ExtensionView.xaml
    /// </summary>
    public partial class ExtensionView : UserControl
    {
        public ExtensionView()
        {
            InitializeComponent();
        }
    }
}
