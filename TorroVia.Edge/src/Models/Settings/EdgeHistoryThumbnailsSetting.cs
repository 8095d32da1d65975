/*
 * Binds the ShowAllHistoryIcons setting type to the Edge preference key
 * history.thumbnail_visibility with a false flag, and inherits all reading and writing from
 * BoolSettingBase.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Edge.Models.Settings;

public class EdgeHistoryThumbnailsSetting : BoolSettingBase
{
    public EdgeHistoryThumbnailsSetting(IBrowser browser, ICytaLin log, ISetting parentSetting) : base(browser,
        parentSetting, log, SettingType.ShowAllHistoryIcons, "history.thumbnail_visibility", false)
    {
    }
}
