/*
 * Lists every browser type the management service returns a view model for, and offers a command
 * that opens a download URL through the shell. It also builds a localized sentence naming all
 * listed browsers, first in the constructor and again on each LanguageChanged event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using TorroVia.Core.Enums;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using AbLanguage.Interface;
using AntiBrowserSpy.Services;

namespace AntiBrowserSpy.ViewModel.ViewModels;

public sealed class SupportedBrowsersViewModel : BaseViewModel
{
    private readonly ILanguage _language;
    private readonly IBrowserManagementService _browserManagementService;
    private string _supportedBrowsersText = string.Empty;

    public IEnumerable<BrowserViewModel> SupportedBrowsers { get; }

    public string SupportedBrowsersText
    {
        get => _supportedBrowsersText;
        private set => SetProperty(ref _supportedBrowsersText, value);
    }

    public ICommand InstallBrowserCommand { get; }

    public SupportedBrowsersViewModel(ILanguage language, IBrowserManagementService browserManagementService)
    {
        _language = language;
        _browserManagementService = browserManagementService;
        // Select and Where are deferred, so each enumeration, by the text builder or by a binding,
        // asks the service again for every enum value; types with no view model are skipped.
        SupportedBrowsers = ((BrowserType[])Enum.GetValues(typeof(BrowserType))).Select(t => _browserManagementService.GetBrowserViewModelByBrowserType(t)).Where(x => x != null);
        InstallBrowserCommand = new RelayCommandGeneric<string>(LaunchBrowserDownloadUrl);
        BuildSupportedBrowsersText();
        _language.LanguageChanged += _ => BuildSupportedBrowsersText();
    }

    /// <summary>
    /// UseShellExecute lets the operating system open the URL with its default handler instead of
    /// treating it as a program path.
    /// </summary>
    private void LaunchBrowserDownloadUrl(string url) => Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });

    private void BuildSupportedBrowsersText()
    {
        // Each Title is used as a translation key, and the translated names are joined as "A, B,
        // C".
        var supportedBrowsersText = string.Join(", ", SupportedBrowsers.Select(b => _language.GetTranslation(b.Title)));
        var lastIndex = supportedBrowsersText.LastIndexOf(',');
        // With three names, the last comma is removed and " and" (translated) is inserted in its
        // place, giving "A, B and C"; with one name there is no comma, so the index is -1 and
        // nothing changes.
        if (lastIndex > 0)
        {
            var andText = _language.GetTranslation("AntiBrowserSpy.SupportedBrowsers.And");
            supportedBrowsersText = supportedBrowsersText.Remove(lastIndex, 1).Insert(lastIndex, $" {andText}");
        }

        // The period is always appended, so an empty list yields just ".".
        SupportedBrowsersText = $"{supportedBrowsersText}.";
    }
}
