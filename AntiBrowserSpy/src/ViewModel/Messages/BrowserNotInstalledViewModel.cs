/*
 * Backs a message with a single OK command, which only runs the close action given at
 * construction; it uses the base constructor without a log or message hub.
 */
using AlbeLix.Commands;
using System;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.Messages
{
    public sealed class BrowserNotInstalledViewModel : MessageContentViewModelBase
    {
        private readonly Action _closeMessageView;

        public ICommand OkCommand { get; set; }

        public BrowserNotInstalledViewModel(Action closeMessageView)
        {
            OkCommand = new RelayCommand(Ok);

            _closeMessageView = closeMessageView;
        }

        private void Ok(object obj)
        {
            _closeMessageView();
        }
    }
}
