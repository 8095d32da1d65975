using System.Collections.Generic;
using TorroVia.Core.Enums;
using TorroVia.Core.Service;

namespace TorroVia.Core.Interfaces
{
    /// <summary>
    /// A browser: where it is installed, its profiles, settings, cleaning and backup strategies,
    /// and its process.
    /// </summary>
    public interface IBrowser
    {
        BrowserType BrowserType { get; }
        string BrowserDownloadUrl { get; }
        string ExecutablePath { get; }
        string ProfilesPath { get; }
        ICookieInformationProvider CookieProvider { get; }

        BrowserType GetBrowserType();
        bool IsActive();
        bool IsInstalled();
        bool IsDefaultBrowser();
        string GetVersion();

        IEnumerable<IProfile> GetProfiles();
        string GetDefaultExecutablePath();
        string GetDefaultProfilesPath();
        void UpdateExecutablePath(string executablePath);
        void UpdateProfilesPath(string profilesPath);

        IEnumerable<ISetting> GetAllSettings();
        List<ICleaningStrategy> GetCleaningStrategies();
        List<IBackupStrategy> GetBackupStrategies();
        RecommendationService GetRecommendationService();
        IEnumerable<ISettingFile> GetAllProfileSettingFiles();
        IEnumerable<ISettingFile> GetAllSettingFiles();

        void CloseBrowser();
        void LaunchBrowser(string args = null);
    }
}
