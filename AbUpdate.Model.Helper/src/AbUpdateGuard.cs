/*
 * Argument guards throw ArgumentNullException for a null value or, for strings, a blank one, and
 * check that an AppInformation and its Features exist.
 */
using System;
using AlbeLix.Models;

namespace AbUpdate.Model.Helper
{
    public static class AbUpdateGuard
    {
        public static void ThrowIfNull(object objectToCheck, string parameterName)
        {
            if (objectToCheck == null)
                throw new ArgumentNullException(parameterName);
        }
        
        public static void ThrowIfNullOrWhitespace(string objectToCheck, string parameterName)
        {
            // Empty or whitespace-only strings also raise ArgumentNullException, not
            // ArgumentException.
            if (string.IsNullOrWhiteSpace(objectToCheck))
                throw new ArgumentNullException(parameterName);
        }

        public static void ValidateAppInformation(AppInformation appInformation)
        {
            ThrowIfNull(appInformation, nameof(appInformation));
            // Runs after the null check above so reading Features cannot throw
            // NullReferenceException; the parameter name reported is "Features".
            ThrowIfNull(appInformation.Features, nameof(appInformation.Features));
        }
    }
}
