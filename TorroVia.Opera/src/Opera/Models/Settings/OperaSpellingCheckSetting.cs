using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Opera.Models.Settings
{
    /// <summary>
    /// Spellchecking falls back to false when the key is absent, unlike the other Opera settings
    /// here.
    /// </summary>
    public class OperaSpellingCheckSetting : BoolSettingBase
    {
        public OperaSpellingCheckSetting(OperaBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.SpellingCheck, "browser.enable_spellchecking", false)
        {
        }
    }
}
