/*
 * Boolean setting bound to spellcheck.use_spelling_service, with false passed to BoolSettingBase
 * as its fallback value and no behaviour of its own.
 */
using TorroVia.Chrome.Models;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Settings
{
    public class ChromeSpellingCheckSetting : BoolSettingBase
    {
        public ChromeSpellingCheckSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.SpellingCheck, "spellcheck.use_spelling_service",
                false)
        {

        }
    }
}
