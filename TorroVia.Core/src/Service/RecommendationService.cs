using AbLog.Commons.Interfaces;
using TorroVia.Core.Endpoint;
using TorroVia.Core.Enums;
using TorroVia.Core.Models.Storage;

namespace TorroVia.Core.Service
{
    /// <summary>
    /// The recommended value of each setting and cleaning: the user's stored choice, else the
    /// default. The choices are kept in memory; skipCache reads them again from the store, which
    /// another program may have changed.
    /// </summary>
    public class RecommendationService
    {
        private readonly IAbLog _log;
        private readonly StorageEndpoint<RecommendationStorage> _storageEndpoint;
        private RecommendationStorage _storage;

        public RecommendationService(IAbLog log, StorageEndpoint<RecommendationStorage> storageEndpoint)
        {
            _log = log;
            _storageEndpoint = storageEndpoint;
            _storage = storageEndpoint.Read();
        }

        public bool GetBoolRecommendation(SettingType settingType, bool skipCache = false) =>
            GetStorage(skipCache).BoolRecommendations.TryGetValue(settingType, out var value) ? value : GetDefaultBoolRecommendation(settingType);

        public bool GetDefaultBoolRecommendation(SettingType settingType) => RecommendationDefaults.GetBool(settingType);

        public void SetBoolRecommendation(SettingType settingType, bool value)
        {
            _storage.BoolRecommendations[settingType] = value;
            Save();
        }

        public int GetIntRecommendation(SettingType settingType, bool skipCache = false) =>
            GetStorage(skipCache).IntRecommendations.TryGetValue(settingType, out var value) ? value : GetDefaultIntRecommendation(settingType);

        public int GetDefaultIntRecommendation(SettingType settingType) => RecommendationDefaults.GetInt(settingType);

        public void SetIntRecommendation(SettingType settingType, int value)
        {
            _storage.IntRecommendations[settingType] = value;
            Save();
        }

        public bool GetCleaningRecommendation(CleaningDataType cleaningDataType, bool skipCache) =>
            GetStorage(skipCache).CleaningRecommendations.TryGetValue(cleaningDataType, out var value) ? value : GetDefaultCleaningRecommendation(cleaningDataType);

        public bool GetDefaultCleaningRecommendation(CleaningDataType cleaningDataType) => RecommendationDefaults.GetCleaning(cleaningDataType);

        public void SetCleaningRecommendation(CleaningDataType cleaningDataType, bool value)
        {
            _storage.CleaningRecommendations[cleaningDataType] = value;
            Save();
        }

        /// <summary>
        /// Forgets every choice of the user.
        /// </summary>
        public void ResetToDefault()
        {
            _storage = new RecommendationStorage();
            Save();
        }

        private RecommendationStorage GetStorage(bool skipCache)
        {
            if (skipCache)
            {
                _storage = _storageEndpoint.Read();
            }

            return _storage;
        }

        private void Save()
        {
            if (!_storageEndpoint.Write(_storage))
            {
                _log?.Warn("Recommendations could not be stored");
            }
        }
    }
}
