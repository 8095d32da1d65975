/*
 * Message holding a list of browser types; the reference is fixed, but the list's contents can
 * still change.
 */
using System.Collections.Generic;
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public class BackupChangedEvent
    {
        public List<BrowserType> BrowserTypes { get; }

        public BackupChangedEvent(List<BrowserType> browserTypes)
        {
            BrowserTypes = browserTypes;
        }
    }
}
