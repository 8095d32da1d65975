using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Settings
{
    public class ChromiumSavePasswordsSetting : BoolSettingBase
    {
        /// <summary>
        /// Maps SettingType.SavePasswords to the "credentials_enable_service" preference key; the
        /// trailing true is passed to the base as this key's setting.
        /// </summary>
        public ChromiumSavePasswordsSetting(ChromiumBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(browser,
            parentSetting, log, SettingType.SavePasswords, "credentials_enable_service", true)
        {
        }
    }
}
