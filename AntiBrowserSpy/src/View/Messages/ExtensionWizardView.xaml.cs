using System.Windows.Controls;

namespace AntiBrowserSpy.View.Messages;

public partial class ExtensionWizardView
{
    public ExtensionWizardView()
    {
        InitializeComponent();
    }
}
