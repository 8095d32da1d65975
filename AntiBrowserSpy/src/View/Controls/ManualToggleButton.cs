/*
 * A ToggleButton whose empty OnClick override stops clicks from toggling IsChecked, raising Click
 * or running Command, so only code or bindings change its state.
 */
using System.Windows.Controls.Primitives;

namespace AntiBrowserSpy.View.Controls
{
    public class ManualToggleButton : ToggleButton
    {
        protected override void OnClick()
        {
        }
    }
}
