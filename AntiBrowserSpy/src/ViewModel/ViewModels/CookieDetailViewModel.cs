/*
 * One cookie row per browser, with a name, a count and an optional command for opening details.
 */
using TorroVia.Core.Enums;
using AlbeLix.Commands;
using System;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class CookieDetailViewModel : AntiBrowserSpyBaseViewModel
    {
        private BrowserType _browserType;
        private string _name;
        private int _count;
        public BrowserType BrowserType { get => _browserType; set => SetProperty(ref _browserType, value); }
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public int Count { get => _count; set => SetProperty(ref _count, value); }
        public ICommand GoToDetailsCommand { get; }

        public CookieDetailViewModel(BrowserType browserType, string cookie, Action<object> goToDetailsAction = null)
        {
            BrowserType = browserType;
            Name = cookie;
            // Every new entry starts at 1. Raising the count is left to whoever owns the
            // collection.
            Count = 1;

            // Without an action, GoToDetailsCommand stays null and there is nothing to execute.
            if (goToDetailsAction != null)
            {
                GoToDetailsCommand = new RelayCommand(goToDetailsAction);
            }
        }
    }
}
