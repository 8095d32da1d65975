using CytaLin.Commons.Interfaces;
using TorroVia.Core.Interfaces;

namespace TorroVia.Chromium.Models
{
    /// <summary>
    /// A profile folder in a Chromium user data folder, with the cookies of its cookie database.
    /// No extension information is read from it.
    /// </summary>
    public class ChromiumProfile : IProfile
    {
        public string Name { get; }

        public string FullPath { get; }

        public bool IsDefault { get; }

        public bool IsRelative => false;

        public ICookieInformationProvider CookieProvider { get; }

        public IExtensionInfoProvider ExtensionInfoProvider => null;

        public ChromiumProfile(string name, string fullPath, bool isDefault, ICytaLin log)
        {
            Name = name;
            FullPath = fullPath;
            IsDefault = isDefault;
            CookieProvider = new ChromiumProfileCookieProvider(fullPath, log);
        }
    }
}
