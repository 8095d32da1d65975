using System.Collections.Generic;
using TorroVia.Core.Enums;

namespace TorroVia.Core.Models.Storage
{
    /// <summary>
    /// The recommendations the user changed; the others are the defaults.
    /// </summary>
    public class RecommendationStorage
    {
        public Dictionary<SettingType, bool> BoolRecommendations { get; set; } = new Dictionary<SettingType, bool>();
        public Dictionary<SettingType, int> IntRecommendations { get; set; } = new Dictionary<SettingType, int>();
        public Dictionary<CleaningDataType, bool> CleaningRecommendations { get; set; } = new Dictionary<CleaningDataType, bool>();
    }
}
