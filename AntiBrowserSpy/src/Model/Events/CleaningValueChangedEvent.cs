/*
 * Message for one browser type and one cleaning data type; both values live in the abstract
 * CleaningNotifyEventBase, whose protected constructor the concrete event calls, so handlers can
 * read them through the base type.
 */
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public class CleaningValueChangedEvent : CleaningNotifyEventBase
    {
        public CleaningValueChangedEvent(BrowserType browserType, CleaningDataType settingType) : base(browserType, settingType)
        {
        }
    }

    public abstract class CleaningNotifyEventBase
    {
        public BrowserType BrowserType { get; set; }
        public CleaningDataType CleaningDataType { get; set; }

        protected CleaningNotifyEventBase(BrowserType browserType, CleaningDataType cleaningDataType)
        {
            BrowserType = browserType;
            CleaningDataType = cleaningDataType;
        }
    }
}
