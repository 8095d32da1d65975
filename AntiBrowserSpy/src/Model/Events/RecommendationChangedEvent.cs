/*
 * Says whether a setting or a cleaning recommendation changed. Each constructor sets
 * RecommendationChangeType to match and fills only its own field, leaving the other enum property
 * at its default value, so handlers should branch on RecommendationChangeType before reading
 * either field.
 */
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public class RecommendationChangedEvent
    {
        public RecommendationChangeType RecommendationChangeType { get; set; }
        public CleaningDataType CleaningDataType { get; set; }
        public SettingType SettingType { get; set; }
        
        /// <summary>
        /// Recommendation changed for a setting
        /// </summary>
        public RecommendationChangedEvent(SettingType settingType)
        {
            RecommendationChangeType = RecommendationChangeType.Settings;
            SettingType = settingType;
        }

        /// <summary>
        /// Recommendation changed for a cleaning
        /// </summary>
        public RecommendationChangedEvent(CleaningDataType cleaningDataType)
        {
            RecommendationChangeType = RecommendationChangeType.Cleaning;
            CleaningDataType = cleaningDataType;
        }
    }
}
