using System;
using System.Globalization;
using System.Linq;

namespace AlbeLix.Helpers
{
    public static class CultureHelper
    {
        /// <summary>
        /// Validate whether a specific culture (language) is supported
        /// </summary>
        [Obsolete("Use DoesCultureExist instead.")]
        public static bool IsCultureExist(string cultureName) => DoesCultureExist(cultureName);

        /// <summary>
        /// Validate whether a specific culture (language) is supported
        /// </summary>
        public static bool DoesCultureExist(string cultureName)
        {
            // Null or empty text is rejected here because the invariant culture has an empty name
            // and would match otherwise.
            if(String.IsNullOrEmpty(cultureName)) return false;
            // Enumerates every culture on each call; comparison ignores case, e.g. "EN-us" matches
            // "en-US".
            return CultureInfo.GetCultures(CultureTypes.AllCultures).Any(culture => string.Equals(culture.Name, cultureName, StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
