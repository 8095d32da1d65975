/*
 * Sealed message holding a read-only reference to the list of browser types passed at
 * construction.
 */
using System.Collections.Generic;
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public sealed class CleanBrowserNowEvent
    {
        public List<BrowserType> BrowserTypes { get; }

        public CleanBrowserNowEvent(List<BrowserType> browserTypes)
        {
            BrowserTypes = browserTypes;
        }
    }
}
