using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for Check2Icon.xaml
/// </summary>
public partial class Check2Icon : UserControl
{
    #region Init

    /// <summary>
    /// Code-behind only; InitializeComponent loads the visuals defined in the matching XAML.
    /// </summary>
    public Check2Icon()
    {
        InitializeComponent();
    }

    #endregion
}
