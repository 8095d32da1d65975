/*
 * Code-behind for a WPF user control; construction only loads its XAML.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    /// Interaktionslogik für DevView.xaml
    /// </summary>
    public partial class DevView : UserControl
    {
        public DevView()
        {
            InitializeComponent();
        }
    }
}
