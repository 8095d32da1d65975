/*
 * Message pairing a list of browser view models with a password string; the list stays settable
 * after construction, while the password is read-only.
 */
using System.Collections.Generic;
using AntiBrowserSpy.ViewModel.ViewModels;

namespace AntiBrowserSpy.Model.Events
{
    public class BackupAfterBrowserClosedEvent
    {
        public List<BrowserViewModel> BrowserViewModels { get; set; }
        public string Password { get; }


        public BackupAfterBrowserClosedEvent(List<BrowserViewModel> browserViewModels, string password)
        {
            BrowserViewModels = browserViewModels;
            Password = password;
        }
    }
}
