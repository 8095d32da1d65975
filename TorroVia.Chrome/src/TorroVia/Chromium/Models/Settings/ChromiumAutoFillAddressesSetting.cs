using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Settings
{
    public class ChromiumAutoFillAddressesSetting : BoolSettingBase
    {
        /// <summary>
        /// Maps SettingType.SaveAddresses to the "autofill.profile_enabled" preference key; the
        /// trailing true is passed to the base as this key's setting.
        /// </summary>
        public ChromiumAutoFillAddressesSetting(ChromiumBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(
            browser, parentSetting, log, SettingType.SaveAddresses, "autofill.profile_enabled", true)
        {
        }
    }
}
