using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;

namespace TorroVia.Chromium.Models.Settings
{
    /// <summary>
    /// Whether sites may check for saved payment methods, stored under
    /// payments.can_make_payment_enabled (on when missing).
    /// </summary>
    public class ChromiumPaymentInfoCheckSetting : BoolSettingBase
    {
        public ChromiumPaymentInfoCheckSetting(ChromiumBrowserBase browser, ICytaLin log, ISetting parentSetting = null) : base(browser,
            parentSetting, log, SettingType.PaymentInfoCheck, "payments.can_make_payment_enabled", true)
        {
        }
    }
}
