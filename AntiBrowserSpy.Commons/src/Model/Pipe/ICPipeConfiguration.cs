using System;
using AntiBrowserSpy.Commons.Service;

namespace AntiBrowserSpy.Commons.Model.Pipe
{
    /// <summary>
    /// Configuration class for inter-component communication via named pipes.
    /// Holds the service mode, pipe name and secret for authentication.
    /// </summary>
    public class ICPipeConfiguration
    {
        public ICServiceMode ServiceMode { get; }
        public string Name { get; }
        public string Secret { get; }
       
        public ICPipeConfiguration(ICServiceMode serviceMode, string name, string secret)
        {
            // Blank or whitespace-only values are rejected too, with ArgumentNullException even
            // when the string is not null. ServiceMode is not checked here; ICService skips
            // unknown modes.
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentNullException(nameof(name), "Pipe name must be provided");
            }
            if (string.IsNullOrWhiteSpace(secret))
            {
                throw new ArgumentNullException(nameof(secret), "Pipe Secret must be provided");
            }

            ServiceMode = serviceMode;
            Name = name;
            Secret = secret;
        }
    }
}
