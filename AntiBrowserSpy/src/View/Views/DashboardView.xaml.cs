using System.Windows;
using System.Windows.Controls;
using AntiBrowserSpy.View.Controls;
using LiveCharts.Wpf;
// ReSharper disable UnusedMember.Local

namespace AntiBrowserSpy.View.Views;

/// <summary>
/// Interaction logic for DashboardView.xaml
/// </summary>
public partial class DashboardView : UserControl
{
    /// <summary>
    /// The weekly chart is declared in the XAML, and its named elements exist only after
    /// InitializeComponent.
    /// </summary>
    public DashboardView()
    {
        InitializeComponent();
    }
}
