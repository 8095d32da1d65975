// Stand-in for the maker's AlbeLix library (not served by any registry): the application's identity,
// edition and feature flags, and the JSON settings base class.
using System.Collections.Generic;
using System.IO;
using AlbeLix.Helpers;
using AlbeLix.Interfaces;
using Newtonsoft.Json;

namespace AlbeLix.Models
{
    public enum Purpose
    {
        Default,
        Full,
        Free,
        FreeWare,
        Promo,
        Promotion,
        PROFESIONAL,
        Shop,
        Website
    }

    public class FeaturesModel
    {
        public bool LiteRegistration { get; set; }
        public bool Advertisements { get; set; }
        public bool LoginEnabled { get; set; }
        public bool CanAccessOffline { get; set; }
        public bool TipScreen { get; set; }
        public bool Expires { get; set; }
        public bool UseLicense { get; set; }
        public bool UseOptionalRegistration { get; set; }
    }

    public class AppInformation
    {
        public string AppName { get; set; }
        public string Title { get; set; }
        public string CompanyName { get; set; }
        public int AppId { get; set; }
        public string SetupAppId { get; set; }
        public string PromoTag { get; set; }
        public Purpose Purpose { get; set; }
        public bool DebugMode { get; set; }
        public Dictionary<string, string> AdditionalParameters { get; set; } = new Dictionary<string, string>();
        public FeaturesModel Features { get; set; } = new FeaturesModel();
    }

    /// <summary>
    /// Settings kept as JSON in the file at SettingsPath; the path itself is not written.
    /// </summary>
    public class BaseSettings : ISettings
    {
        private readonly object _saveLock = new object();

        [JsonIgnore]
        public string SettingsPath { get; set; }

        /// <summary>
        /// Culture name of the language the user chose, e.g. "de-DE"; null until one is chosen.
        /// </summary>
        public string Language { get; set; }

        public BaseSettings()
        {
        }

        public BaseSettings(string settingsPath)
        {
            SettingsPath = settingsPath;
        }

        public void Save()
        {
            lock (_saveLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(SettingsPath)));
                SerializationHelper.JsonSerializeToFile<object>(this, SettingsPath);
            }
        }

        public static T Load<T>(string settingsPath) where T : BaseSettings
        {
            var settings = SerializationHelper.JsonDeserializeFromFile<T>(settingsPath);
            if (settings != null)
            {
                settings.SettingsPath = settingsPath;
            }

            return settings;
        }

        public static BaseSettings Load(string settingsPath) => Load<BaseSettings>(settingsPath);
    }
}

namespace AlbeLix.Models.Enums
{
    /// <summary>
    /// The edition the licence service reports.
    /// </summary>
    public enum ApplicationType
    {
        Free,
        Full
    }
}
