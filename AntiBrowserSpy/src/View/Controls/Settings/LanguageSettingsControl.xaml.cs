/*
 * Code-behind for the language settings view; it only loads its XAML.
 */
using System.Windows.Controls;

namespace AntiBrowserSpy.View.Controls.Settings
{
  public sealed partial class LanguageSettingsControl
  {
    public LanguageSettingsControl()
    {
      InitializeComponent();
    }
  }
}
