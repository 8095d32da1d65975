/*
 * Message carrying one browser view model, fixed at construction.
 */
using AntiBrowserSpy.ViewModel.ViewModels;

namespace AntiBrowserSpy.Model.Events
{
    public class OptimizeBrowserEvent
    {
        public BrowserViewModel BrowserViewModel { get; }

        public OptimizeBrowserEvent(BrowserViewModel browserViewModel)
        {
            BrowserViewModel = browserViewModel;
        }
    }
}
