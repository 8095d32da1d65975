/*
 * Code-behind for a WPF user control whose constructor just loads its XAML layout.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    ///     Interaction logic for SessionBrowserSelectionView.xaml
    /// </summary>
    public partial class SessionBrowserSelectionView : UserControl
    {
        public SessionBrowserSelectionView()
        {
            // Builds the XAML-defined element tree; must run before any named element is used.
            InitializeComponent();
        }
    }
}
