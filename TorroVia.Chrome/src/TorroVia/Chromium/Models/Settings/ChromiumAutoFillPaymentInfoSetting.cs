using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Chromium.Models.Settings
{
    public class ChromiumAutoFillPaymentInfoSetting : BoolSettingBase
    {
        /// <summary>
        /// Maps SettingType.SavePaymentInfo to the "autofill.credit_card_enabled" preference key;
        /// the trailing true is passed to the base as this key's setting.
        /// </summary>
        public ChromiumAutoFillPaymentInfoSetting(ChromiumBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(
            browser, parentSetting, log, SettingType.SavePaymentInfo, "autofill.credit_card_enabled", true)
        {
        }
    }
}
