/*
 * Immutable message pairing a timestamp with a password string, both fixed at construction.
 */
using System;

namespace AntiBrowserSpy.Model.Events
{
    public class RestoreWithPasswordEvent
    {
        public DateTime Timestamp { get; }
        public string Password { get; }

        public RestoreWithPasswordEvent(DateTime timestamp, string password)
        {
            Timestamp = timestamp;
            Password = password;
        }
    }
}
