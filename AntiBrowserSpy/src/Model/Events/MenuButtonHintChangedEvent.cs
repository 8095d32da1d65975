/*
 * Message naming one menu group, which stays settable after construction.
 */
using AntiBrowserSpy.Commons.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public class MenuButtonHintChangedEvent
    {
        public MenuGroup MenuGroup { get; set; }

        public MenuButtonHintChangedEvent(MenuGroup menuGroup)
        {
            MenuGroup = menuGroup;
        }
    }
}
