// Stand-in for the maker's AlbeLix library (not served by any registry): the settings, path, resource
// and window abstractions the programs inject; AlbeLix.Helpers holds their implementations.
using AlbeLix.Models;

namespace AlbeLix.Interfaces
{
    public interface ISettings
    {
        string SettingsPath { get; }

        string Language { get; set; }

        void Save();
    }

    public interface IAppPathProvider
    {
        string GetApplicationLocalAppDataPath(AppInformation appInformation = null);

        string GetApplicationPath();

        string GetNordaZaPath(bool includeFileName = true, AppInformation appInformation = null);

        string GetCompanyLocalAppDataPath(string companyName = null);
    }

    public interface IAppResourceProvider
    {
        object FindResource(object resourceKey);

        object TryFindResource(object resourceKey);
    }

    public interface IAppWindowProvider
    {
    }

    public interface IWindow
    {
    }
}
