/*
 * Wraps ApplicationPathHelper behind IAppPathProvider so callers get paths without passing the log
 * and application information each time. Each method replaces null arguments with the
 * AppInformation or IAbLog given to the constructor and forwards the call to the static helper.
 * The helper's side effects, such as creating folders, still apply.
 */
using AlbeLix.Interfaces;
using AlbeLix.Models;
using AbLog.Commons.Interfaces;

namespace AlbeLix.Helpers
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public sealed class ApplicationPathHelperAdapter : IAppPathProvider
    {
        public ApplicationPathHelperAdapter(IAbLog log, AppInformation appInformation)
        {
            _log = log;
            _appInformation = appInformation;
        }

        public string GetApplicationLocalAppDataPath(AppInformation appInformation = null)
        {
            // An explicit argument takes precedence; only null falls back to the stored
            // information.
            appInformation = appInformation ?? _appInformation;
            return ApplicationPathHelper.GetApplicationLocalAppDataPath(appInformation);
        }

        public string GetApplicationJsonSettingsPath(string companyName = null, string appName = null)
        {
            // Each name falls back on its own, so a caller can override one name and keep the
            // other from the stored information.
            companyName = companyName ?? _appInformation.CompanyName;
            appName = appName ?? _appInformation.AppName;
            return ApplicationPathHelper.GetApplicationJsonSettingsPath(companyName, appName);
        }

        public string GetApplicationPath()
        {
            return ApplicationPathHelper.GetApplicationPath();
        }

        public string GetNordaZaPath(bool includeFileName = true, AppInformation appInformation = null)
        {
            appInformation = appInformation ?? _appInformation;
            // The stored log is passed on so that registry and file lookup failures are recorded.
            return ApplicationPathHelper.GetNordaZaPath(appInformation, includeFileName, _log);
        }

        public string GetCompanyLocalAppDataPath(string companyName = null)
        {
            companyName = companyName ?? _appInformation.CompanyName;
            return ApplicationPathHelper.GetCompanyLocalAppDataPath(companyName);
        }

        private readonly IAbLog _log;
        private readonly AppInformation _appInformation;
    }
}
