/*
 * WPF user control code-behind; the constructor only creates the elements declared in XAML.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    /// Interaktionslogik für GuardView.xaml
    /// </summary>
    public partial class GuardView : UserControl
    {
        public GuardView()
        {
            InitializeComponent();
        }
    }
}
