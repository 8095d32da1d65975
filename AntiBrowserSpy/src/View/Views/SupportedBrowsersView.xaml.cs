using System.Windows;
using System.Windows.Controls;
using AntiBrowserSpy.View.Controls;
// ReSharper disable UnusedMember.Local

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    /// Interaction logic for SupportedBrowsersView.xaml
    /// </summary>
    public partial class SupportedBrowsersView : UserControl
    {
        /// <summary>
        /// The browser list is declared in the XAML, and InitializeComponent must run before any
        /// named element or binding is used.
        /// </summary>
        public SupportedBrowsersView()
        {
            InitializeComponent();
        }
    }
}
