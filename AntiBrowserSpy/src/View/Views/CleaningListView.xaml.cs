/*
 * Code-behind for a WPF user control that only instantiates its XAML layout on construction.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    /// Interaktionslogik für CleaningListView.xaml
    /// </summary>
    public partial class CleaningListView : UserControl
    {
        public CleaningListView()
        {
            InitializeComponent();
        }
    }
}
