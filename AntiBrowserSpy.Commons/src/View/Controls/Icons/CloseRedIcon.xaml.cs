using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for CloseRedIcon.xaml
/// </summary>
public partial class CloseRedIcon : UserControl
{
    #region Init

    /// <summary>
    /// Code-behind only; InitializeComponent loads the visuals defined in the matching XAML.
    /// </summary>
    public CloseRedIcon()
    {
        InitializeComponent();
    }

    #endregion
}
