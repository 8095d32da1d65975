using System.Windows;
using System.Windows.Controls;
using AntiBrowserSpy.View.Controls;
// ReSharper disable UnusedMember.Local
namespace AntiBrowserSpy.View.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// All settings content is declared in the XAML, and named elements are only reachable
        /// after InitializeComponent.
        /// </summary>
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
