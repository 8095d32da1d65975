/*
 * WPF user control code-behind whose only work is InitializeComponent, which creates the elements
 * declared in XAML.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    /// Interaktionslogik für BrowserSettingsView.xaml
    /// </summary>
    public partial class BrowserSettingsListView : UserControl
    {
        public BrowserSettingsListView()
        {
            InitializeComponent();
        }
    }
}
