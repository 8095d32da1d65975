using System.Windows.Controls;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.ViewModels.Interfaces
{
    /// <summary>
    /// An entry of the main menu's browser lists.
    /// </summary>
    public interface IMenuItemViewModel
    {
        UserControl Icon { get; }

        UserControl IconUnchecked { get; }

        string Title { get; }

        ICommand NavigateCommand { get; }
    }
}
