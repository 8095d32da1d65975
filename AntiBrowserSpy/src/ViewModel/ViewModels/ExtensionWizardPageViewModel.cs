/*
 * Drives one page of the extension wizard: it translates the page's content and action label,
 * resolves its image, and runs the page's action when ActionCommand fires. A page can have a
 * synchronous callback, an awaited action that reports success and a message key, or both.
 * ActionIsBusy is set while the awaited action runs. On success, a page marked NextOnAction calls
 * the next-action callback given by the wizard. It listens for language changes until Dispose
 * detaches the handler.
 */
using System.Windows;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.Interfaces;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Model;

namespace AntiBrowserSpy.ViewModel.ViewModels;

public sealed class ExtensionWizardPageViewModel : AntiBrowserSpyBaseViewModel, IDisposable
{
    private readonly ILanguage _language;
    private readonly IAppResourceProvider _appResourceProvider;
    private readonly ExtensionWizardPage _page;
    private readonly Action<object?> _nextAction;

    private bool _actionIsBusy;
    private bool _isActive;
    private string? _actionErrorMessage = string.Empty;
    
    public bool IsActive
    { 
        get => _isActive;
        internal set => SetProperty(ref _isActive, value);
    }

    public string? Content => _language.GetTranslation(_page.ContentKey);
    /// <summary>
    /// The resource lookup is cast with as, so a resource that is not a Uri yields null rather than
    /// throwing.
    /// </summary>
    public Uri? ImageUri => !string.IsNullOrWhiteSpace(_page.ImageKey) ? _appResourceProvider.FindResource(_page.ImageKey) as Uri : null;
    public Uri? WideImageUri => !string.IsNullOrWhiteSpace(_page.ImageKey) ? _appResourceProvider.FindResource(_page.ImageKey) as Uri : null;
    public string? ActionLabel => !string.IsNullOrWhiteSpace(_page.ActionLabelKey) ? _language.GetTranslation(_page.ActionLabelKey) : null;
    public bool ActionIsBusy { get => _actionIsBusy; private set => SetProperty(ref _actionIsBusy, value); }
    public string? ActionErrorMessage { get => _actionErrorMessage; private set => SetProperty(ref _actionErrorMessage, value); }
    public Visibility ImageVisible { get; }
    public Visibility WideImageVisible { get; }
    public Visibility ActionVisible { get; }

    public ICommand ActionCommand { get; }

    public ExtensionWizardPageViewModel(
        IAbLog log,
        ILanguage language,
        IAppResourceProvider appResourceProvider,
        ExtensionWizardPage page,
        Action<object?> nextAction) : base(log)
    {
        _language = language;
        _appResourceProvider = appResourceProvider;
        _page = page;
        _nextAction = nextAction;

        var hasImage = !string.IsNullOrWhiteSpace(_page.ImageKey);
        // These visibilities are computed once from the page definition and never change
        // afterwards.
        ImageVisible = BoolToVisibility(hasImage && !_page.ImageIsWide);
        WideImageVisible = BoolToVisibility(hasImage && _page.ImageIsWide);
        ActionVisible = BoolToVisibility(_page.SimpleAction != null || _page.AwaitableAction != null);

        ActionCommand = new RelayCommand(async o => await ExecuteAction(o));

        // Subscribing keeps this instance referenced by the language service until Dispose removes
        // the handler.
        _language.LanguageChanged += LanguageChanged;
    }

    public void Dispose()
    {
        _language.LanguageChanged -= LanguageChanged;
        ActionIsBusy = false;
    }

    private async Task ExecuteAction(object? obj)
    {
        // Clears any message from an earlier run before the new action starts.
        ActionErrorMessage = string.Empty;
        // The synchronous action runs first, and its outcome never stops the wizard from moving
        // on; only the awaited action can report failure.
        _page.SimpleAction?.Invoke(obj);

        var actionSucceeded = true;
        var actionResult = string.Empty;
        if (_page.AwaitableAction != null)
        {
            ActionIsBusy = true;
            try
            {
                // Show the busy indicator for at least two full seconds so that even very fast actions look like
                // something happened (cosmetic; the method is still called as usual).
                var delay = Task.Delay(2000);
                var task = _page.AwaitableAction();
                // Both tasks run concurrently, so a 500 ms action keeps the busy flag for about
                // 2000 ms, and a 3000 ms action keeps it for about 3000 ms.
                await Task.WhenAll(task, delay);

                // Reading Result cannot block here because WhenAll has finished. If the action
                // faulted, WhenAll throws instead: the finally still clears the busy flag, no
                // message is set, and the exception leaves this method.
                actionSucceeded = task.Result.Succeeded;
                actionResult = task.Result.MessageKey;
            }
            finally
            {
                ActionIsBusy = false;
            }

            // The message key is translated on success as well as on failure.
            ActionErrorMessage = _language.GetTranslation(actionResult);
        }

        // With no awaited action, actionSucceeded stays true, so NextOnAction alone decides
        // whether the wizard advances.
        if (actionSucceeded && _page.NextOnAction)
        {
            _nextAction?.Invoke(obj);
        }
    }

    private static Visibility BoolToVisibility(bool value)
    {
        return value ? Visibility.Visible : Visibility.Collapsed;
    }

    private void LanguageChanged(LanguageMeta newLanguage)
    {
        InvokePropertyChanged(nameof(Content));
        InvokePropertyChanged(nameof(ImageUri));
        InvokePropertyChanged(nameof(ActionLabel));
        InvokePropertyChanged(nameof(ActionErrorMessage));
    }

    public new delegate ExtensionWizardPageViewModel Factory(ExtensionWizardPage page, Action<object?> nextAction);
}
