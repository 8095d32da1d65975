/*
 * Represents one browser entry of an extension, with its install state and the command the view
 * binds to. When useGuardViewModel is set, a GuardViewModel comes from the factory, and both the
 * install state and the command then come from the guard's stealth-browser setting instead of the
 * extension. A RefreshExtensionStatusEvent makes the view re-read InteractionNeeded.
 */
using System;
using System.Windows.Input;
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using AntiBrowserSpy.Model.Events;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class ExtensionTargetBrowserViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        private readonly Guid _refreshExtensionStatusSubscription;
        private readonly GuardViewModel _guardViewModel;

        public BrowserType BrowserType { get; }

        public string Title { get; }

        public IExtension Extension { get; }

        public bool IsProvidedByGuard { get; }

        /// <summary>
        /// Computed on every read, so the view only picks up a change when the refresh event raises
        /// its change notification.
        /// </summary>
        public bool InteractionNeeded => !IsInstalled();
        
        public ICommand InstallExtensionCommand { get; }

        public ExtensionTargetBrowserViewModel(IMessageHub messageHub, Func<GuardViewModel> guardViewModelFactory, bool useGuardViewModel, IExtension extension, ICommand installExtensionCommand)
            : base(messageHub)
        {

            // The factory is only invoked for guard-handled entries; other entries keep a null
            // guard, and that null is what IsInstalled checks.
            _guardViewModel = useGuardViewModel ? guardViewModelFactory.Invoke() : null;
            IsProvidedByGuard = _guardViewModel != null;

            Extension = extension;
            BrowserType = extension.GetBrowserType();
            Title = BrowserType.ToString();
            InstallExtensionCommand = installExtensionCommand;

            if (IsProvidedByGuard)
            {
                // Overrides the passed command, so for guard-handled entries
                // installExtensionCommand is ignored and the button toggles the guard's stealth
                // browser.
                InstallExtensionCommand = _guardViewModel.ToggleStealthBrowserCommand;
            }

            _refreshExtensionStatusSubscription = MessageHub.Subscribe<RefreshExtensionStatusEvent>(_ =>
            {
                InvokePropertyChanged(nameof(InteractionNeeded));
            });
        }

        public delegate ExtensionTargetBrowserViewModel Factory(bool useGuardViewModel, IExtension extension, ICommand installExtensionCommand);

        public bool IsInstalled()
        {
            if (_guardViewModel == null)
            {
                return Extension.IsInstalled();
            }

            // For guard-handled entries, "installed" means the guard's stealth-browser setting is
            // on, not that the extension exists in the browser.
            return _guardViewModel.IsStealthBrowserEnabled;
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_refreshExtensionStatusSubscription);
        }
    }
}
