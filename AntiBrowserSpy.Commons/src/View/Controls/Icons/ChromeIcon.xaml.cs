using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for ChromeIcon.xaml
/// </summary>
public partial class ChromeIcon : UserControl
{
    #region Init

    public ChromeIcon()
    {
        InitializeComponent();
    }

    #endregion
}
