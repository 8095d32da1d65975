using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Models;
using CytaLin.Commons.Interfaces;

namespace TorroVia.Opera.Models.Settings
{
    /// <summary>
    /// Backed by the history recommendations flag for personal news, with a fallback of true.
    /// </summary>
    public class OperaPrefetchNewsImagesSetting : BoolSettingBase
    {
        public OperaPrefetchNewsImagesSetting(OperaBrowser browser, ICytaLin log, ISetting parentSetting)
            : base(browser, parentSetting, log, SettingType.PrefetchNewsImages, "personal_news.history_recommendations_enabled", true)
        {
        }
    }
}
