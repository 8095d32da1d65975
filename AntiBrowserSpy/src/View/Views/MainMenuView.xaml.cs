using System.Windows;
using System.Windows.Controls;
// ReSharper disable UnusedMember.Local

namespace AntiBrowserSpy.View.Views;

/// <summary>
/// Interaction logic for MainMenuView.xaml
/// </summary>
public partial class MainMenuView : UserControl
{
    /// <summary>
    /// Builds the controls declared in the XAML; this must run before any named element is used.
    /// </summary>
    public MainMenuView()
    {
        InitializeComponent();
    }
}
