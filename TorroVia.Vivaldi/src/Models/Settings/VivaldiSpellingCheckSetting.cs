/*
 * Exposes spellcheck.use_spelling_service as the SpellingCheck boolean setting, with no extra base
 * arguments.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using TorroVia.Vivaldi.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Vivaldi.Models.Settings;

public class VivaldiSpellingCheckSetting : BoolSettingBase
{
    public VivaldiSpellingCheckSetting(VivaldiBrowser browser, ICytaLin log, ISetting? parentSetting)
        : base(browser, parentSetting, log, SettingType.SpellingCheck, "spellcheck.use_spelling_service")
    {
    }
}
