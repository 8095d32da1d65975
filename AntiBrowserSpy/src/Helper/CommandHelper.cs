/*
 * Holds four static readonly command instances, each created once when the class is first used, so
 * every reference to a field gets the same object.
 */
using AbDefault.ViewModel.Commands;
using AntiBrowserSpy.ViewModels.Commands;
using AntiBrowserSpy.ViewModel.ViewModels;

namespace AntiBrowserSpy.Helper
{
    public static class CommandHelper
    {
        public static readonly CloseApplicationCommand CloseApplication = new();

        public static readonly ShowApplicationCommand ShowApplication = new();

        public static readonly MinimizeApplicationCommand MinimzeApplication = new();

        public static readonly ToggleApplicationSizeCommand ToggleApplication = new();
    }
}
