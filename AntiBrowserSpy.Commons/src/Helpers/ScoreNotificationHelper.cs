/*
 * Decides whether a score reminder is due for the default browser by comparing its stored
 * last-shown date with DateTimeProvider.Now.
 */
using System;
using TorroVia.Core.Enums;
using AlbeLix.Helpers;

namespace AntiBrowserSpy.Commons.Helpers
{
    public static class ScoreNotificationHelper
    {
        private static readonly int _dayThreshold = 7;

        public static bool CheckReminderNotification(Model.AppSettings settings, BrowserType? defaultBrowserType)
        {
            // A null browser type, or a browser with no stored date, returns false.
            if (defaultBrowserType.HasValue && settings.ScoreReminderDates.ContainsKey(defaultBrowserType.Value))
            {
                DateTime scoreLastShownDate = settings.ScoreReminderDates[defaultBrowserType.Value];
                TimeSpan timeSinceLastIncrease = DateTimeProvider.Now - scoreLastShownDate;
                // Days counts whole days only, so 6 days 23 hours gives 6 and returns false, while
                // exactly 7 days returns true.
                return timeSinceLastIncrease.Days >= _dayThreshold;
            }

            return false;
        }
    }
}
