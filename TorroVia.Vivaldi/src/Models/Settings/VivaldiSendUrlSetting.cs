/*
 * Exposes vivaldi.address_bar.search.suggest_enabled as the SendUrl boolean setting, with no extra
 * base arguments.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Vivaldi.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Vivaldi.Models.Settings;

public class VivaldiSendUrlSetting : BoolSettingBase
{
    public VivaldiSendUrlSetting(VivaldiBrowser browser, ICytaLin log, ISetting? parentSetting)
        : base(browser, parentSetting, log, SettingType.SendUrl, "vivaldi.address_bar.search.suggest_enabled")
    {
    }
}
