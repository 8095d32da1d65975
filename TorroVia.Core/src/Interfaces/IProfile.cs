namespace TorroVia.Core.Interfaces
{
    public interface IProfile
    {
        string Name { get; }
        string FullPath { get; }
        bool IsDefault { get; }
        bool IsRelative { get; }
        ICookieInformationProvider CookieProvider { get; }
        IExtensionInfoProvider ExtensionInfoProvider { get; }
    }
}
