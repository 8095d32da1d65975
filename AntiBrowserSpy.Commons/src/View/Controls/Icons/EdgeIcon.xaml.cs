using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for EdgeIcon.xaml
/// </summary>
public partial class EdgeIcon : UserControl
{
    #region Init

    public EdgeIcon()
    {
        InitializeComponent();
    }

    #endregion
}
