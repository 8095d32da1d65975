/*
 * Code-behind for the support settings view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Controls.Settings
{
  public partial class SupportSettingsControl
  {
    public SupportSettingsControl()
    {
      InitializeComponent();
    }
  }
}
