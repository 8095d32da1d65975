using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for AlertIcon.xaml
/// </summary>
public partial class AlertIcon : UserControl
{
    #region Init

    public AlertIcon()
    {
        InitializeComponent();
    }

    #endregion
}
