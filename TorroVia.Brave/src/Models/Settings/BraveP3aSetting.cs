using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Brave.Models.Settings
{
    public sealed class BraveP3aSetting : BraveLocalStateBoolSettingBase
    {
        public BraveP3aSetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(browser, log, parentSetting, SettingType.BraveP3A, "brave.p3a.enabled", true)
        { }
    }
}
