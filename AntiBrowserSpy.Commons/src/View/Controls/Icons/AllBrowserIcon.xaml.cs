using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for AllBrowserIcon.xaml
/// </summary>
public partial class AllBrowserIcon : UserControl
{
    #region Init

    public AllBrowserIcon()
    {
        InitializeComponent();
    }

    #endregion
}
