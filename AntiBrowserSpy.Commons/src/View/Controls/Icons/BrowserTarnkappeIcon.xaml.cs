/*
 * Code-behind for a WPF user control whose constructor loads its XAML-defined content through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for BrowserTarnkappeIcon.xaml
/// </summary>
public partial class BrowserTarnkappeIcon : UserControl
{
    #region Init

    public BrowserTarnkappeIcon()
    {
        InitializeComponent();
    }

    #endregion
}
