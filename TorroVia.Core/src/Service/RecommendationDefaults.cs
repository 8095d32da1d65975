using System.Collections.Generic;
using TorroVia.Core.Enums;

namespace TorroVia.Core.Service
{
    /// <summary>
    /// The recommended values before the user changes them: the privacy-friendly value of each
    /// setting and cleaning. Bool settings missing here are recommended off.
    /// </summary>
    internal static class RecommendationDefaults
    {
        private static readonly HashSet<SettingType> _boolOn = new HashSet<SettingType>
        {
            SettingType.AntiPhishing,
            SettingType.AntiPhishingProtection,
            SettingType.EnableDoNotTrack,
            SettingType.BlockPings,
            SettingType.ChromiumSmartScreen,
            SettingType.BraveAutoRedirectAmp,
            SettingType.BraveAutoRedirectTrackingUrls,
            SettingType.BraveReduceLanguageFingerprinting,
            SettingType.BraveBlockRecall,
            SettingType.GeckoAntiPhishing,
            SettingType.GeckoBlockDangerousDownloads,
            SettingType.GeckoWarnAboutFlash,
            SettingType.GeckoSendDoNotTrack,
            SettingType.GeckoSendGPCSignal,
            SettingType.GeckoSessionStoreInterval,
            SettingType.BlockCryptocurrencyMining,
            SettingType.BlockFingerprinters
        };

        /// <summary>
        /// The value each int setting class names as its recommended one.
        /// </summary>
        private static readonly Dictionary<SettingType, int> _int = new Dictionary<SettingType, int>
        {
            { SettingType.WebRtcIpHandlingPolicy, (int)WebRtcIpHandlingPolicy.DisableNonProxiedUdp },
            { SettingType.TrackingPrevention, (int)TrackingPreventionLevel.Balanced },
            { SettingType.GeckoTrackingProtection, (int)TrackingProtectionState.Standard },
            { SettingType.GeckoTrackingProtectionTrackingContent, (int)TrackingContentProtection.PrivateWindowsOnly },
            { SettingType.GeckoReferrerHeader, (int)ReferrerHeaderPolicy.Always },
            { SettingType.GeckoSessionStoreInterval, (int)SessionStoreInterval.ThirtyMinutes },
            { SettingType.BlockImportantCookiesFromTrackers, (int)CookieBehavior.RejectTrackers }
        };

        /// <summary>
        /// Passwords are the one kind of data not cleaned unless the user asks for it.
        /// </summary>
        private static readonly HashSet<CleaningDataType> _cleaningOff = new HashSet<CleaningDataType> { CleaningDataType.Passwords };

        public static bool GetBool(SettingType settingType) => _boolOn.Contains(settingType);

        public static int GetInt(SettingType settingType) => _int.TryGetValue(settingType, out var value) ? value : 0;

        public static bool GetCleaning(CleaningDataType cleaningDataType) => !_cleaningOff.Contains(cleaningDataType);
    }
}
