using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class BrowserNotInstalledView
{
    public BrowserNotInstalledView()
    {
        InitializeComponent();
    }
}
