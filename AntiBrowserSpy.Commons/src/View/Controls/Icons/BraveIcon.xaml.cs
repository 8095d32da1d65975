using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for BraveIcon.xaml
/// </summary>
public partial class BraveIcon : UserControl
{
    #region Init

    public BraveIcon()
    {
        InitializeComponent();
    }

    #endregion
}
