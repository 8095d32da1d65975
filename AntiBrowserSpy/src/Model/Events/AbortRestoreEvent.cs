/*
 * Immutable message carrying one DateTime, set once in the constructor.
 */
using System;

namespace AntiBrowserSpy.Model.Events
{
    public class AbortRestoreEvent
    {
        public DateTime TimeStamp { get; }

        public AbortRestoreEvent(DateTime timeStamp)
        {
            TimeStamp = timeStamp;
        }
    }
}
