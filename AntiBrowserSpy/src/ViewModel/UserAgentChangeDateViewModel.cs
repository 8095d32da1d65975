/*
 * Wraps a stored user-agent change record for display, exposing its last and next fingerprint
 * change times and the browser it names. The constructor parses the record's browser string into
 * the enum once, and NextChange is worked out again on every read by asking the browser management
 * service whether that browser is active.
 */
using System;
using TorroVia.Core.Enums;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Services;

namespace AntiBrowserSpy.ViewModel
{
    public class UserAgentChangeDateViewModel
    {
        private readonly IBrowserManagementService _browserManagementService;
        private readonly UserAgentChangeDate _userAgentChangeDate;

        public BrowserType? BrowserType { get; }
        public DateTime LastChange => _userAgentChangeDate.LastFpChange;
        public DateTime? NextChange => GetNextChangeForAllBrowsers();

        public UserAgentChangeDateViewModel(IBrowserManagementService browserManagementService, UserAgentChangeDate userAgentChangeDate)
        {
            if (userAgentChangeDate == null)
                throw new ArgumentNullException(nameof(userAgentChangeDate), $"{userAgentChangeDate} must not be null");

            _browserManagementService = browserManagementService;
            _userAgentChangeDate = userAgentChangeDate;
            
            // Parsing ignores case, so "chrome" and "Chrome" give the same member; a string that
            // names no member, or a null string, ends in the catch and leaves BrowserType null.
            try
            {
                BrowserType = (BrowserType)Enum.Parse(typeof(BrowserType), _userAgentChangeDate.Browser, true);
            }
            catch (Exception)
            {
                BrowserType = null;
            }
        }

        /// <summary>
        /// Precondition: BrowserType must have a value, because Nullable.Value throws
        /// InvalidOperationException when it is null.
        /// </summary>
        public bool IsBrowserActive()
        {
            var browserViewModel = _browserManagementService.GetBrowserViewModelByBrowserType(BrowserType.Value);
            return browserViewModel.IsActive;
        }

        private DateTime? GetNextChangeForAllBrowsers()
        {
            // Chrome and Edge report NextFpChange only while active, and any other type only while
            // inactive; an active Firefox, for example, yields null.
            switch (BrowserType)
            {
                case TorroVia.Core.Enums.BrowserType.Chrome:
                case TorroVia.Core.Enums.BrowserType.Edge:
                    return IsBrowserActive() ? _userAgentChangeDate.NextFpChange : null as DateTime?;
                default:
                    return IsBrowserActive() ? null : _userAgentChangeDate.NextFpChange as DateTime?;
            }
        }
    }
}
