using System.Collections.Generic;
using TorroVia.Core.Interfaces;

namespace AntiBrowserSpy.Commons.Model
{
    /// <summary>
    /// Setting for the active browser notificaton
    /// </summary>
    public class BrowserActiveNotificationSettings
    {
        /// <summary>
        /// The corresponding browser object
        /// </summary>
        public IEnumerable<IBrowser> Browsers { get; set; }
        /// <summary>
        /// The name of the running app
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// The description of the notification
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Ask to close the app after closing the browser?
        /// </summary>
        public bool CloseAppAfter { get; set; } = false;

        // Enable or disable buttons

        public bool ShowCheckBox { get; set; }

        /// <summary>
        /// These flags only control which buttons are shown. BrowserActiveNotificationViewModel
        /// creates all four commands regardless. Browsers is enumerated twice there, so it should
        /// be a materialized collection.
        /// </summary>
        public bool ShowCloseBrowserButton { get; set; }

        public bool ShowIgnoreBrowserButton { get; set; }

        public bool ShowSkipBrowserButton { get; set; }

        public bool ShowCancelButton { get; set; }
    }
}
