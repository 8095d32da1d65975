using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for CheckBigIcon.xaml
/// </summary>
public partial class CheckBigIcon : UserControl
{
    #region Init

    /// <summary>
    /// Code-behind only; InitializeComponent loads the visuals defined in the matching XAML.
    /// </summary>
    public CheckBigIcon()
    {
        InitializeComponent();
    }

    #endregion
}
