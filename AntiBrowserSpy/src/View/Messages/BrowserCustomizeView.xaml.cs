using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class BrowserCustomizeView
{
    public BrowserCustomizeView()
    {
        InitializeComponent();
    }
}
