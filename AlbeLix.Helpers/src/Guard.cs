/*
 * Checks arguments at method entry and throws when a value is invalid, using the given parameter
 * name in the exception. Null or blank strings raise ArgumentNullException, and failed numeric
 * range checks raise ArgumentOutOfRangeException.
 */
using AlbeLix.Models;
using System;
using System.Runtime.CompilerServices;

namespace AlbeLix.Helpers
{
    public static class Guard
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ThrowIfNull(object objectToCheck, string parameterName)
        {
            if (objectToCheck == null)
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ThrowIfNullOrWhitespace(string objectToCheck, string parameterName)
        {
            // An empty or whitespace-only string is also reported as ArgumentNullException, not as
            // a plain ArgumentException.
            if (String.IsNullOrWhiteSpace(objectToCheck))
            {
                throw new ArgumentNullException(parameterName);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ThrowIfZeroOrLess(int objectToCheck, string parameterName)
        {
            // Zero is rejected here but accepted by ThrowIfLessThanZero.
            if (objectToCheck <= 0)
            {
                throw new ArgumentOutOfRangeException(parameterName);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ThrowIfLessThanZero(int objectToCheck, string parameterName)
        {
            if (objectToCheck < 0)
            {
                throw new ArgumentOutOfRangeException(parameterName);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ThrowIfOutOfBounds(int objectToCheck, int minValue, int maxValue, string parameterName)
        {
            // Both bounds are inclusive: with min 1 and max 5, the values 1 and 5 pass while 0 and
            // 6 throw.
            if (objectToCheck > maxValue || objectToCheck < minValue)
            {
                throw new ArgumentOutOfRangeException(parameterName);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ValidateAppInformation(AppInformation appInformation, string parameterName)
        {
            ThrowIfNull(appInformation, parameterName);
            // A null Features is reported under the name "Features", not under the caller's
            // parameter name.
            ThrowIfNull(appInformation.Features, nameof(appInformation.Features));
        }
    }
}
