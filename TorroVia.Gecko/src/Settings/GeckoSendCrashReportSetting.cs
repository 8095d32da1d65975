using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Privacy SendCrashReport settings in GECKO Browsers
    /// </summary>
    /// <seealso cref="TorroVia.Core.Models.BoolSettingBase" />
    public class GeckoSendCrashReportSetting : BoolSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoSendCrashReportSetting"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoSendCrashReportSetting(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(browser, parentSetting, log, SettingType.GeckoSendCrashReport,  @"browser.crashReports.unsubmittedCheck.autoSubmit2", false)
        {
                
        }
    }
}
