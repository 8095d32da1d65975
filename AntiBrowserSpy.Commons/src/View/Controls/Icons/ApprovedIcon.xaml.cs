using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for ApprovedIcon.xaml
/// </summary>
public partial class ApprovedIcon : UserControl
{
    #region Init

    /// <summary>
    /// Code-behind only; InitializeComponent loads the visuals defined in the matching XAML.
    /// </summary>
    public ApprovedIcon()
    {
        InitializeComponent();
    }

    #endregion
}
