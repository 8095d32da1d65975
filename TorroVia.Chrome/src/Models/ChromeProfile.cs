using TorroVia.Core.Interfaces;

namespace TorroVia.Chrome.Models
{
    // ReSharper disable once InconsistentNaming
    public class ChromeProfile : IProfile
    {
        public string Name { get; set; }

        public string FullPath { get; set; }

        public bool IsDefault { get; set; }

        public bool IsRelative { get; set; }

        /// <summary>
        /// A profile whose folder paths are read from FullPath; IsRelative defaults to false when
        /// the caller does not pass it.
        /// </summary>
        public ChromeProfile(string name, string fullPath, bool isDefault, bool isRelative = false)
        {
            Name = name;
            FullPath = fullPath;
            IsDefault = isDefault;
            IsRelative = isRelative;
        }
    }
}
