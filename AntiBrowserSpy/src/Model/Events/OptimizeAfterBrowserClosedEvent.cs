/*
 * Message carrying a settable list of browser view models; unlike the backup variant, it carries
 * no password.
 */
using System.Collections.Generic;
using AntiBrowserSpy.ViewModel.ViewModels;

namespace AntiBrowserSpy.Model.Events
{
    public class OptimizeAfterBrowserClosedEvent
    {
        public List<BrowserViewModel> BrowserViewModels { get; set; }

        public OptimizeAfterBrowserClosedEvent(List<BrowserViewModel> browserViewModels)
        {
            BrowserViewModels = browserViewModels;
        }
    }
}
