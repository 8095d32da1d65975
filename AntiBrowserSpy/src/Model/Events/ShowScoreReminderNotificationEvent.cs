/*
 * Sealed message exposing browser types as IReadOnlyList, so handlers get no add or remove members
 * through it.
 */
using System.Collections.Generic;
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public sealed class ShowScoreReminderNotificationEvent
    {
        public IReadOnlyList<BrowserType> BrowserTypes { get; }

        public ShowScoreReminderNotificationEvent(IReadOnlyList<BrowserType> browserTypes)
        {
            BrowserTypes = browserTypes;
        }
    }
}
