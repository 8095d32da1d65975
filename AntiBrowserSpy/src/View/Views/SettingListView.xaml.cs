using System.Windows;
using System.Windows.Controls;
using AntiBrowserSpy.View.Controls;
// ReSharper disable UnusedMember.Local

namespace AntiBrowserSpy.View.Views;

/// <summary>
/// Interaction logic for SettingListView.xaml
/// </summary>
public partial class SettingListView : UserControl
{
    /// <summary>
    /// The list and its bindings come from the XAML, and InitializeComponent must run before any
    /// named element is touched.
    /// </summary>
    public SettingListView()
    {
        InitializeComponent();
    }
}
