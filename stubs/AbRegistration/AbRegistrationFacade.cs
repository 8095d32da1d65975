// Stand-in for the maker's AbRegistration licence service (not served by any registry): no licence
// server exists here, so it always answers unpaid (a free application type) and no licence (0 days
// until it expires); every licence, trial and edition check fails closed. Only a test's own call
// (SetStateForTest) sets another state.
using System.Net.Http;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AbLogin.Model;
using AbRegistration.Model.Enums;
using AlbeLix.Models;
using AlbeLix.Models.Enums;

namespace AbRegistration
{
    public static class AbRegistrationFacade
    {
        private static int _daysUntilLicenseExpires;

        public static ApplicationType ApplicationType { get; private set; } = ApplicationType.Free;

        /// <summary>
        /// Sets up the service for the program. No server is contacted and no key is read, so the
        /// state stays unpaid and unlicensed.
        /// </summary>
        public static void Compose(AppInformation appInformation, IAbLog log, ILanguage language, AbRegistrationType registrationType,
            string serverUrl = "", AbLoginConfiguration loginConfiguration = null, OnlineCheckConfiguration onlineCheckConfiguration = null,
            HttpClient httpClient = null, object options = null)
        {
            log?.Info($"Registration ({registrationType}) for {appInformation?.AppName}: {ApplicationType}, {_daysUntilLicenseExpires} days of licence.");
        }

        public static int GetDaysUntilLicenseExpires() => _daysUntilLicenseExpires;

        /// <summary>
        /// Without a licence server only the free type can be set; any other is refused.
        /// </summary>
        public static void SetApplicationType(ApplicationType applicationType)
        {
            if (applicationType == ApplicationType.Free)
            {
                ApplicationType = applicationType;
            }
        }

        /// <summary>
        /// The registration window would show again at the next start; there is none here.
        /// </summary>
        public static void ForceShowRegistrationWindow()
        {
        }

        /// <summary>
        /// For tests only: the state a licence server would report.
        /// </summary>
        internal static void SetStateForTest(ApplicationType applicationType, int daysUntilLicenseExpires)
        {
            ApplicationType = applicationType;
            _daysUntilLicenseExpires = daysUntilLicenseExpires;
        }
    }

    /// <summary>
    /// How the service would check the licence online; every call passes none.
    /// </summary>
    public class OnlineCheckConfiguration
    {
    }
}

namespace AbRegistration.Model.Enums
{
    /// <summary>
    /// The kind of registration a program asks for; the later names are the newer spellings.
    /// </summary>
    public enum AbRegistrationType
    {
        PROFESIONAL,
        OPTIONAL,
        NOTHING,
        UniversalLicense = PROFESIONAL,
        GlobalOptional = OPTIONAL,
        Universal = NOTHING
    }
}
