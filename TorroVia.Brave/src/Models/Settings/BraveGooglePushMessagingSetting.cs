/*
 * Maps SettingType.BraveGooglePushMessaging onto "brave.gcm.channel_status" with fallback value
 * false, leaving all reading and writing to BoolSettingBase.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Brave.Models.Settings;

public sealed class BraveGooglePushMessagingSetting : BoolSettingBase
{
    public BraveGooglePushMessagingSetting(BraveBrowser browser, ICytaLin log, ISetting parentSetting) : base(
        browser, parentSetting, log,
        SettingType.BraveGooglePushMessaging, "brave.gcm.channel_status", false)
    {
    }
}
