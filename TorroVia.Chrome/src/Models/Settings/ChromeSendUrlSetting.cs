/*
 * Boolean setting bound to search.suggest_enabled, with all reading and writing handled by
 * BoolSettingBase.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeSendUrlSetting : BoolSettingBase
    {
        public ChromeSendUrlSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.SendUrlToServer, "search.suggest_enabled")
        {

        }
    }
}
