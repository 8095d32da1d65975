using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for TOnlineIcon.xaml
/// </summary>
public partial class TOnlineIcon : UserControl
{
    #region Init

    public TOnlineIcon()
    {
        InitializeComponent();
    }

    #endregion
}
