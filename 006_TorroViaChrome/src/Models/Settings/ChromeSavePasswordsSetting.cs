using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chrome.Models.Settings
{
    public class ChromeSavePasswordsSetting : BoolSettingBase
    {
        /// <summary>
        /// Maps SettingType.SavePasswords to the "credentials_enable_service" preference key; the
        /// trailing true is passed to the base as this key's setting.
        /// </summary>
        public ChromeSavePasswordsSetting(ChromeBrowser browser, ICytaLin log, ISetting parentSetting) : base(browser,
            parentSetting, log, SettingType.SavePasswords, "credentials_enable_service", true)
        {
        }
    }
}
