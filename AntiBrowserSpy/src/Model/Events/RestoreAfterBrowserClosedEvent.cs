/*
 * Immutable message carrying one timestamp, set in the constructor and read through Timestamp.
 */
using System;

namespace AntiBrowserSpy.Model.Events
{
    public class RestoreAfterBrowserClosedEvent
    {
        public DateTime Timestamp { get; }

        public RestoreAfterBrowserClosedEvent(DateTime timestamp)
        {
            Timestamp = timestamp;
        }
    }
}
