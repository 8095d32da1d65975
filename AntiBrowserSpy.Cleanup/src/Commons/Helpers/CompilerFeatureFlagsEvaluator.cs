using AlbeLix.Models;

namespace AntiBrowserSpy.Commons.Helpers
{
    /// <summary>
    /// Applies preprocessor-driven <see cref="Purpose"/> and <see cref="FeaturesModel"/> settings.
    /// </summary>
    internal static class CompilerFeatureFlagsEvaluator
    {
		/// <summary>
		/// Applies compiler-driven feature flags to the specified <see cref="AppInformation"/> instance.
		/// </summary>
		/// <param name="appInformation">The <see cref="AppInformation"/> instance to which the compiler-driven feature flags will be applied.</param>
		/// <returns>The updated <see cref="AppInformation"/> instance with the applied feature flags.</returns>
		public static AppInformation Apply(AppInformation appInformation)
        {
            // Mutates and returns the same instance, overriding these values from the settings.
            // UseLicense and UseOptionalRegistration are left as loaded, so the registration
            // branch in App still follows the settings.
            appInformation.Purpose = Purpose.FreeWare;
            appInformation.Features.LiteRegistration = true;
            appInformation.Features.Advertisements = true;
            appInformation.Features.LoginEnabled = true;
            appInformation.Features.CanAccessOffline = true;
            appInformation.Features.TipScreen = false;
            appInformation.Features.Expires = false;

            return appInformation;
        }
    }
}
