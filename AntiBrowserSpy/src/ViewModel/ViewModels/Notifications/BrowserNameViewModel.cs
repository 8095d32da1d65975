/*
 * Exposes a browser's icon and display name for notification lists.
 */
using System.Windows.Controls;
using TorroVia.Core.Enums;
using AntiBrowserSpy.Commons.Helpers;

namespace AntiBrowserSpy.ViewModel.ViewModels.Notifications
{
    public sealed class BrowserNameViewModel
    {
        private readonly BrowserType _browserType;

        /// <summary>
        /// Calls IconHelper on each read rather than caching the control.
        /// </summary>
        public UserControl Icon => IconHelper.GetIconForBrowser(_browserType);

        /// <summary>
        /// The display name is the enum member's name, as returned by ToString.
        /// </summary>
        public string BrowserName => _browserType.ToString();

        public BrowserNameViewModel(BrowserType browserType)
        {
            _browserType = browserType;
        }
    }
}
