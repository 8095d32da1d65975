using System.Windows.Controls;

namespace AntiBrowserSpy.Commons.View.Controls.Icons;

/// <summary>
/// Interaction logic for VivaldiIcon.xaml
/// </summary>
public partial class VivaldiIcon : UserControl
{
    #region Init

    public VivaldiIcon()
    {
        InitializeComponent();
    }

    #endregion
}
