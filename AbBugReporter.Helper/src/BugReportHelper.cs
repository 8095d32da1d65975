/*
 * Decides whether a bug report should be dropped, first as a repeat of the previous report's stack
 * trace, then against a static list of exception type and stack-trace fragment pairs.
 */
using System.Collections.Generic;
using AbBugReporter.Model.BugReports;

// ReSharper disable StringLiteralTypo

namespace AbBugReporter.Helper
{
    internal class BugReportHelper
    {
        private const string IgnoreCodekingStacktracePart = "XDMessaging";
        /// <summary>
        /// Shared by all calls and replaced by every report that passes the duplicate check, even
        /// one that is then ignored globally.
        /// </summary>
        private static ExceptionInfo _lastException;

        private static readonly List<KeyValuePair<string, string>> GlobalIgnoredExceptionsList = new List<KeyValuePair<string, string>>();

        public static bool IgnoreBugReport(BugReport report, bool killExceptionDuplicates = true)
        {
            // Only back-to-back repeats are caught, so reports A, B, A do not flag the second A.
            if (killExceptionDuplicates &&
                _lastException != null && 
                _lastException.StackTrace == report.ExceptionInfo.StackTrace
                )
                return true;

            _lastException = report.ExceptionInfo;

            if (ShouldExceptionBeIgnoredGlobally(report.ExceptionInfo))
                return true;



            return false;
        }

        public static bool ShouldExceptionBeIgnoredGlobally(ExceptionInfo ex)
        {
            foreach (var globalIgnoredExceptionDefinitions in GlobalIgnoredExceptionsList)
            {
                // An entry matches only when the type equals Key exactly and Value occurs in a
                // non-empty stack trace.
                if (ex.Type == globalIgnoredExceptionDefinitions.Key
                    && !string.IsNullOrEmpty(ex.StackTrace)
                    && ex.StackTrace.Contains(globalIgnoredExceptionDefinitions.Value))
                    return true;
            }

            return false;
        }

    }
}
