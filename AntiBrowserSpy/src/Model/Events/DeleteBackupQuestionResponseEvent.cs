/*
 * Mutable message pairing a yes/no Delete flag with a timestamp, both set in the constructor.
 */
using System;

namespace AntiBrowserSpy.Model.Events
{
    public class DeleteBackupQuestionResponseEvent
    {
        public bool Delete { get; set; }
        public DateTime TimeStamp { get; set; }

        public DeleteBackupQuestionResponseEvent(bool delete, DateTime timeStamp)
        {
            Delete = delete;
            TimeStamp = timeStamp;
        }
    }
}
