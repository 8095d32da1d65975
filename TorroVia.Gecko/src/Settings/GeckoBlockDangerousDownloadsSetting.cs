using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Gecko.Models.Settings
{
    /// <summary>
    /// Block dangerous downloads in GECKO Browsers
    /// </summary>
    /// <seealso cref="BoolSettingBase" />
    public class GeckoBlockDangerousDownloadsSetting : BoolSettingBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeckoBlockDangerousDownloadsSetting"/> class.
        /// </summary>
        /// <param name="browser">The browser.</param>
        /// <param name="log">The log.</param>
        /// <param name="parentSetting">The parent setting.</param>
        public GeckoBlockDangerousDownloadsSetting(GeckoBrowserBase browser, ICytaLin log, ISetting parentSetting) : base(browser, parentSetting, log, SettingType.GeckoBlockDangerousDownloads,  @"browser.safebrowsing.downloads.enabled", true)
        {

        }
    }
}
