/*
 * Binds the boolean preference datareporting.healthreport.uploadEnabled to the
 * AllowSendingDataToProvider setting type for the TOnline browser, passing false as the final base
 * argument.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.TOnline.Models.Settings
{
    internal class TOnlineSendTelemetryDataSetting : BoolSettingBase
    {
        public TOnlineSendTelemetryDataSetting(TOnlineBrowser browser, ICytaLin log, ISetting parentSetting) : base(
            browser, parentSetting, log, SettingType.AllowSendingDataToProvider,
            "datareporting.healthreport.uploadEnabled", false)
        {
        }
    }
}
