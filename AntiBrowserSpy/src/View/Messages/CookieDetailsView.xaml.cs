using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class CookieDetailsView
{
    public CookieDetailsView()
    {
        InitializeComponent();
    }
}
