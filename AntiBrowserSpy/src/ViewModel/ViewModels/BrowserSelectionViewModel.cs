/*
 * Backs one browser entry in a selection list, holding a check state, the browser's translated
 * name and its icon. The backup variant refuses to check a browser gated behind the pro tier and
 * asks the hub to show the buy screen instead.
 */
using System.Windows.Controls;
using TorroVia.Core.Enums;
using AbLanguage.Interface;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Helpers;
using AntiBrowserSpy.Commons.Interfaces;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels;

public class BrowserSelectionViewModel : AntiBrowserSpyBaseViewModel
{
    private readonly ILanguage _language;
    private BrowserType _browserType;
    private bool _isChecked;

    public virtual bool IsChecked
    {
        get => _isChecked;
        set { SetProperty(ref _isChecked, value); }
    }

    public BrowserType BrowserType
    {
        get => _browserType;
        set { SetProperty(ref _browserType, value); }
    }

    /// <summary>
    /// The name of the enum member is the translation key, so renaming a member needs a matching
    /// translation entry.
    /// </summary>
    public string BrowserName => _language.GetTranslation(BrowserType.ToString());

    public UserControl? Icon => IconHelper.GetIconForBrowser(BrowserType);

    public BrowserSelectionViewModel(IAbLog log, IMessageHub messageHub, ILanguage language, BrowserType browserType, bool isChecked) : base(log, messageHub)
    {
        _language = language;
        BrowserType = browserType;
        // Set through the field, so construction raises no change notification and bypasses any
        // IsChecked override.
        _isChecked = isChecked;
    }

    public delegate BrowserSelectionViewModel Factory(BrowserType browserType, bool isChecked);
}

public sealed class BackupBrowserSelectionViewModel : BrowserSelectionViewModel
{
    private readonly ISessionBrowserSelectionService _sessionBrowserSelectionService;

    public bool IsSessionBrowserProBadgeVisible => _sessionBrowserSelectionService.IsBrowserProGated(BrowserType);

    public override bool IsChecked
    {
        get => base.IsChecked;
        set
        {
            // Only checking is blocked; unchecking a gated browser always goes through.
            if (value && _sessionBrowserSelectionService.IsBrowserProGated(BrowserType))
            {
                MessageHub.PublishOnUIThread(new ShowBuyScreenEvent());
                // The value has not changed, but raising the change makes a bound checkbox that
                // has already toggled itself read back the stored value.
                InvokePropertyChanged(nameof(IsChecked));

                return;
            }

            base.IsChecked = value;
        }
    }

    public BackupBrowserSelectionViewModel(
        IAbLog log,
        IMessageHub messageHub,
        ILanguage language,
        ISessionBrowserSelectionService sessionBrowserSelectionService,
        BrowserType browserType,
        bool isChecked) : base(log, messageHub, language, browserType, isChecked)
    {
        _sessionBrowserSelectionService = sessionBrowserSelectionService;
    }

    public new delegate BackupBrowserSelectionViewModel Factory(BrowserType browserType, bool isChecked);
}
