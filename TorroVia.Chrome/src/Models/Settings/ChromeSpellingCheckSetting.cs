using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeSpellingCheckSetting : BoolSettingBase
    {
        /// <summary>
        /// Maps SettingType.SpellingCheck to the "spellcheck.use_spelling_service" key; unlike the
        /// autofill settings, false is passed to the base here.
        /// </summary>
        public ChromeSpellingCheckSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting) : base(browser,
            parentSetting, log, SettingType.SpellingCheck, "spellcheck.use_spelling_service", false)
        {
        }
    }
}
