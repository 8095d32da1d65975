/*
 * Boolean setting bound to alternate_error_pages.enabled, with all reading and writing handled by
 * BoolSettingBase for the given browser.
 */
using TorroVia.Chrome.Models;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeSubmitWrongUrlsSetting : BoolSettingBase
    {
        public ChromeSubmitWrongUrlsSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.SubmitWrongUrl,
                "alternate_error_pages.enabled")
        {

        }
    }
}
