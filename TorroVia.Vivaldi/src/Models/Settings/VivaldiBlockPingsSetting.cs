/*
 * Exposes vivaldi.privacy.block_pings.enabled as the BlockPings boolean setting, passing an extra
 * true argument that several sibling settings omit.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Vivaldi.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Vivaldi.Models.Settings;

public class VivaldiBlockPingsSetting : BoolSettingBase
{
    public VivaldiBlockPingsSetting(VivaldiBrowser browser, ICytaLin log, ISetting? parentSetting)
        : base(browser, parentSetting, log, SettingType.BlockPings, "vivaldi.privacy.block_pings.enabled", true)
    {
    }
}
