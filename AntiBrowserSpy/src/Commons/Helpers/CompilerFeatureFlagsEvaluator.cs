/*
 * Overwrites the purpose and feature switches of the given AppInformation in place with fixed
 * values. It sets promo purpose, turns login and offline access on and expiry and the tip screen
 * off, then returns the same object.
 */
using AlbeLix.Models;

namespace AntiBrowserSpy.Commons.Helpers;

internal static class CompilerFeatureFlagsEvaluator
{
    public static AppInformation Apply(AppInformation appInformation)
    {
        appInformation.Purpose = Purpose.Promo;
        appInformation.Features.LiteRegistration = true;
        appInformation.Features.Advertisements = true;
        appInformation.Features.LoginEnabled = true;
        appInformation.Features.CanAccessOffline = true;
        appInformation.Features.TipScreen = false;
        appInformation.Features.Expires = false;

        return appInformation;
    }
}
