/*
 * Answer for one browser and cleaning data type; DoCleanup stays settable after construction,
 * while the browser type and data type are fixed.
 */
using TorroVia.Core.Enums;

namespace AntiBrowserSpy.Model.Events
{
    public class CleanupQuestionResponseEvent
    {
        public bool DoCleanup { get; set; }
        public BrowserType BrowserType { get; }
        public CleaningDataType CleaningDataType { get; }

        public CleanupQuestionResponseEvent(bool doCleanup, BrowserType browserType, CleaningDataType cleaningDataType)
        {
            DoCleanup = doCleanup;
            BrowserType = browserType;
            CleaningDataType = cleaningDataType;
        }
    }
}
