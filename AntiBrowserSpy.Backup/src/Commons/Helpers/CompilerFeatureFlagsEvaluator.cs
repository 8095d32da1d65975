namespace AntiBrowserSpy.Commons.Helpers
{
    using AlbeLix.Models;

    /// <summary>
    /// Evaluates compiler flags and builds <see cref="AppInformation"/>.
    /// AntiBrowserSpy.Backup uses hardcoded values.
    /// </summary>
    internal static class CompilerFeatureFlagsEvaluator
    {
        /// <summary>
        /// Applies compiler-flag-derived features to the provided app information.
        /// </summary>
        /// <param name="appInformation">Base app information.</param>
        /// <returns>Updated app information.</returns>
        public static AppInformation Apply(AppInformation appInformation)
        {
            // Every feature is fixed here, whatever the loaded settings say. The passed instance
            // is changed in place and the same object is returned.
            appInformation.Purpose = Purpose.PROFESIONAL;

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
