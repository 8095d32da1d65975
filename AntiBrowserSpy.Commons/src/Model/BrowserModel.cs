using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using AntiBrowserSpy.Commons.Helpers;

namespace AntiBrowserSpy.Commons.Model
{
    /// <summary>
    /// A model for a browser
    /// </summary>
    public class BrowserModel
    {
        /// <summary>
        /// Every property reads the wrapped browser on each access. IsActive reports the current
        /// state, and Icon calls IconHelper every time.
        /// </summary>
        private readonly IBrowser _browser;

        /// <summary>
        /// The name of the browser
        /// </summary>
        /// <remarks>
        /// This property exists since the ResourcesViewModel is not allowed to know this information directly (only the <see cref="IBrowser"/>
        /// </remarks>
        public string Name => _browser.BrowserType.ToString();

        /// <summary>
        /// The icon of the browser
        /// </summary>
        public System.Windows.Controls.UserControl Icon => IconHelper.GetIconForBrowser(_browser.BrowserType);

        /// <summary>
        /// The browser type
        /// </summary>
        public BrowserType BrowserType => _browser.BrowserType;

        /// <summary>
        /// Is the browser currently active?
        /// </summary>
        public bool IsActive => _browser.IsActive();

        /// <summary>
        /// The settings for this browser
        /// </summary>
        public ISetting Setting { get; set; }

        /// <summary>
        /// Creates a new <see cref="BrowserModel"/> for a <see cref="IBrowser"/>
        /// </summary>
        /// <param name="browser"></param>
        public BrowserModel(IBrowser browser)
        {
            // There is no null check. A null browser fails on the first property or method use,
            // not here.
            _browser = browser;
        }

        /// <summary>
        /// Closes this browser
        /// </summary>
        public void CloseBrowser()
        {
            _browser.CloseBrowser();
        }

        ///<inheritdoc cref="IAnonymize"/>
        public bool Deanonymize()
        {
            // The cast throws InvalidCastException when the browser does not implement IAnonymize.
            // The return value is whatever SetUserAgentAnonymized(false) reports.
            return ((IAnonymize)_browser).SetUserAgentAnonymized(false);
        }

    }
}
