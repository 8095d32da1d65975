/*
 * Holds the LastFpChange and NextFpChange dates for one browser, named by a string.
 */
using System;

namespace AntiBrowserSpy.Commons.Model
{
    public class UserAgentChangeDate
    {
        public DateTime LastFpChange { get; set; }
        public DateTime NextFpChange { get; set; }
        public string Browser { get; set; }
    }
}
