/*
 * Code-behind for a WPF user control icon whose constructor only loads its XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for BrowserOptimizationIcon.xaml
/// </summary>
public partial class BrowserOptimizationIcon : UserControl
{
    #region Init

    public BrowserOptimizationIcon()
    {
        InitializeComponent();
    }

    #endregion
}
