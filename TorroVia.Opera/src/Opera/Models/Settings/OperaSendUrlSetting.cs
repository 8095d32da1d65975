using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Opera.Models.Settings
{
    /// <summary>
    /// Maps search suggestions, which are on by default when the key is missing.
    /// </summary>
    public class OperaSendUrlSetting : BoolSettingBase
    {
        public OperaSendUrlSetting(OperaBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.SendUrl, "search.suggest_enabled", true)
        {
        }
    }
}
