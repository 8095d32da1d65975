// Stand-in for the maker's AbBugReporter library (not served by any registry): the bug report that
// AbBugReporter.Helper's BugReportHelper checks before it is sent.
namespace AbBugReporter.Model.BugReports
{
    public class BugReport
    {
        public ExceptionInfo ExceptionInfo { get; set; }
    }

    public class ExceptionInfo
    {
        public string Type { get; set; }

        public string StackTrace { get; set; }
    }
}
