namespace TorroVia.Core.Interfaces
{
    /// <summary>
    /// Extension information over a browser's profiles: in any profile, or in all of them.
    /// </summary>
    public interface IBrowserExtensionInfoProvider
    {
        bool IsExtensionInstalled(string extensionId, bool checkForAllProfiles);
        bool IsExtensionActive(string extensionId, bool checkForAllProfiles);
    }
}
