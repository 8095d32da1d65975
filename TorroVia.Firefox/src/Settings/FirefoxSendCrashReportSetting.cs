/*
 * Exposes browser.crashReports.unsubmittedCheck.autoSubmit2 as a bool setting of type
 * FirefoxSendCrashReport, with false as the base's last argument. All behaviour is inherited from
 * BoolSettingBase.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models.Settings
{
    internal class FirefoxSendCrashReportSetting : BoolSettingBase
    {
        public FirefoxSendCrashReportSetting(FirefoxBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.FirefoxSendCrashReport, "browser.crashReports.unsubmittedCheck.autoSubmit2", false)
        {
        }
    }
}
