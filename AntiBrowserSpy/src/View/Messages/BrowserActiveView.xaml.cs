using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class BrowserActiveView
{
    public BrowserActiveView()
    {
        InitializeComponent();
    }
}
