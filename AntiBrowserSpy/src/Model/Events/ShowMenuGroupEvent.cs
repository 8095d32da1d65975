/*
 * Message naming a menu group and a menu entry string; the constructor takes the group first.
 */
using AntiBrowserSpy.Commons.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public class ShowMenuGroupEvent
    {
        public string MenuEntry { get; set; }
        public MenuGroup MenuGroup { get; set; }

        public ShowMenuGroupEvent(MenuGroup menuGroup, string menuEntry)
        {
            MenuGroup = menuGroup;
            MenuEntry = menuEntry;
        }
    }
}
