using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for FirefoxIcon.xaml
/// </summary>
public partial class FirefoxIcon : UserControl
{
    #region Init

    public FirefoxIcon()
    {
        InitializeComponent();
    }

    #endregion
}
