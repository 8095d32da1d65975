/*
 * Immutable message carrying one DateTime, set once in the constructor.
 */
using System;

namespace AntiBrowserSpy.Model.Events
{
    public class RetryRestoreEvent
    {
        public DateTime TimeStamp { get; }

        public RetryRestoreEvent(DateTime timeStamp)
        {
            TimeStamp = timeStamp;
        }
    }
}
