/*
 * Code-behind for the update settings view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Controls.Settings
{
  public partial class UpdateSettingsControl
  {
    public UpdateSettingsControl()
    {
      InitializeComponent();
    }
  }
}
