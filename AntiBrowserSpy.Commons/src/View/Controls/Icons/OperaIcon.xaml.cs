using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for OperaIcon.xaml
/// </summary>
public partial class OperaIcon : UserControl
{
    #region Init

    public OperaIcon()
    {
        InitializeComponent();
    }

    #endregion
}
