namespace TorroVia.Core.Helpers
{
    /// <summary>
    /// Builds the generic user agents that replace a browser's own one. The Gecko string carries
    /// the marker that tells an anonymized prefs.js apart; it contains no ");", which ends a pref.
    /// </summary>
    public static class UserAgentHelper
    {
        public const string AnonymizedMarker = "anonymized by Obrotia";

        public static string GetFireFoxAnonymizedString(string version)
        {
            var major = GetMajorVersion(version, "128");
            return $"Mozilla/5.0 (Windows NT 10.0; Win64; x64; rv:{major}.0) Gecko/20100101 Firefox/{major}.0 {AnonymizedMarker}";
        }

        public static string GenerateChromiumUserAgentParameter(string version)
        {
            return $"--user-agent=\"{GetChromiumUserAgent(version)}\"";
        }

        public static string GenerateOperaUserAgentParameter(string version)
        {
            return $"--user-agent=\"{GetChromiumUserAgent(null)} OPR/{GetMajorVersion(version, "114")}.0.0.0\"";
        }

        private static string GetChromiumUserAgent(string version)
        {
            return $"Mozilla/5.0 (Windows NT 10.0; Win64; x64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/{GetMajorVersion(version, "130")}.0.0.0 Safari/537.36";
        }

        /// <summary>
        /// "128.0.3" gives "128"; a missing or unparsable version gives the fallback.
        /// </summary>
        private static string GetMajorVersion(string version, string fallback)
        {
            var major = version?.Trim().Split('.')[0];
            return int.TryParse(major, out var number) ? number.ToString() : fallback;
        }
    }
}
