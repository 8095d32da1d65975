using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeAutoFillAddressesSetting : BoolSettingBase
    {
        /// <summary>
        /// Maps SettingType.SaveAddresses to the "autofill.profile_enabled" preference key; the
        /// trailing true is passed to the base as this key's setting.
        /// </summary>
        public ChromeAutoFillAddressesSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting) : base(
            browser, parentSetting, log, SettingType.SaveAddresses, "autofill.profile_enabled", true)
        {
        }
    }
}
