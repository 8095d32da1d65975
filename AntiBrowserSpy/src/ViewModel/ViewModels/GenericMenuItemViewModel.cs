/*
 * Menu entry view model with a fixed icon and title whose navigate command ignores its parameter
 * and publishes, on the UI thread, a ShowViewEvent asking for the browser settings view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlbeLix.Commands;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.ViewModel.ViewModels.Interfaces;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public class GenericMenuItemViewModel : AntiBrowserSpyBaseViewModel, IMenuItemViewModel, IHasInteractionNeededProperty
    {
        public UserControl Icon { get; set; }
        /// <summary>
        /// The unchecked state reuses the same control as the checked state.
        /// </summary>
        public UserControl IconUnchecked => Icon;

        public string Title { get; set; }
        public ICommand NavigateCommand { get; set; }

        public bool InteractionNeeded { get; set; }

        public GenericMenuItemViewModel(IMessageHub messageHub, UserControl icon, string title, IAbLog log)
            : base(log, messageHub)
        {
            Icon = icon;
            Title = title;
            NavigateCommand = new RelayCommand(Navigate);
        }

        private void Navigate(object obj)
        {
            MessageHub.PublishOnUIThread(new ShowViewEvent("BrowserSettingView"));
        }
    }
}
