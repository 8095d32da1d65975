/*
 * Exposes signon.rememberSignons as a bool setting of type FirefoxSavePasswordsEnabled.
 * BoolSettingBase reads and writes the pref in the profile files.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Firefox.Models.Settings
{
    internal class FirefoxSavePasswordsSetting : BoolSettingBase
    {
        public FirefoxSavePasswordsSetting(FirefoxBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.FirefoxSavePasswordsEnabled, "signon.rememberSignons", true)
        {
        }
    }
}
