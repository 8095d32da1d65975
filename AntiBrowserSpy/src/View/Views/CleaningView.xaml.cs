/*
 * Code-behind for a WPF user control whose constructor only builds its XAML-declared elements.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    /// Interaktionslogik für CleaningView.xaml
    /// </summary>
    public partial class CleaningView : UserControl
    {
        public CleaningView()
        {
            InitializeComponent();
        }
    }
}
