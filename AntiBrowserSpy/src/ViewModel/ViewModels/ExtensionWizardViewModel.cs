/*
 * Runs a multi-page extension wizard: it builds one page view model per page definition, tracks
 * the current page index, and exposes previous, next and done commands. Moving the index marks the
 * old page inactive and the new one active, then refreshes every property derived from the index.
 * Each page gets the next command's Execute as its next action, so a page's action can advance the
 * wizard. Done calls the close callback supplied by the caller.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using AlbeLix.Commands;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.ViewModel.Messages;

namespace AntiBrowserSpy.ViewModel.ViewModels;

public sealed class ExtensionWizardViewModel : MessageContentViewModelBase
{
    private readonly Action _closeMessageViewAction;

    private int _currentPageIdx;

    private int CurrentPageIdx
    {
        get => _currentPageIdx;
        set
        {
            var oldIdx = _currentPageIdx;
            // The value is bounded by 0 and PageCount - 1, so an extra step at either end leaves
            // the index unchanged; with three pages, index 2 plus one stays 2.
            _currentPageIdx = value.Clamp(0, PageCount - 1);

            if (_currentPageIdx != oldIdx)
            {
                // Pages is created as an ObservableCollection, which implements IList, so this
                // check succeeds for the collection built in the constructor.
                if (Pages is IList<ExtensionWizardPageViewModel> pagesList)
                {
                    pagesList[oldIdx].IsActive = false;
                    pagesList[_currentPageIdx].IsActive = true;
                }

                InvokePropertyChanged(nameof(CurrentView));
                InvokePropertyChanged(nameof(CurrentStep));
                InvokePropertyChanged(nameof(PreviousPageVisibility));
                InvokePropertyChanged(nameof(NextPageVisibility));
                InvokePropertyChanged(nameof(DoneVisibility));
            }
        }
    }

    /// <summary>
    /// ContentPresenter.ContentTemplateSelector.SelectTemplate works with strings so binding the type wont't work
    /// In addition, in C# there are no implicit conversion operators from a type/enum to string, such that
    /// ContentPresenter.Content="{Binding ItemType}" doesn't work either. Because of this we use strings to identify the views.
    /// </summary>
    public string CurrentView => _currentPageIdx.ToString();

    /// <summary>
    /// One-based for display: index 0 is step 1.
    /// </summary>
    public int CurrentStep => _currentPageIdx + 1;
    public Visibility PreviousPageVisibility => PreviousPageCommand?.CanExecute(null) == true ? Visibility.Visible : Visibility.Collapsed;
    public Visibility NextPageVisibility => NextPageCommand?.CanExecute(null) == true ? Visibility.Visible : Visibility.Collapsed;
    /// <summary>
    /// Visible only on the last page; with three pages, index 2 satisfies 2 &gt;= 2.
    /// </summary>
    public Visibility DoneVisibility => CurrentPageIdx >= PageCount - 1 ? Visibility.Visible : Visibility.Collapsed;

    public IEnumerable<ExtensionWizardPageViewModel> Pages { get; }
    public int PageCount { get; }

    public ICommand? PreviousPageCommand { get; }
    public ICommand? NextPageCommand { get; }
    public ICommand? DoneCommand { get; }

    public ExtensionWizardViewModel(
        ExtensionWizardPageViewModel.Factory pageVmFactory,
        IEnumerable<ExtensionWizardPage> pages,
        Action closeMessageViewAction)
    {
        _closeMessageViewAction = closeMessageViewAction;
        PageCount = pages.Count();

        PreviousPageCommand = new RelayCommand(
            _ => CurrentPageIdx--,
            _ => CurrentPageIdx > 0);
        NextPageCommand = new RelayCommand(
            _ => CurrentPageIdx++,
            _ => CurrentPageIdx < PageCount - 1);
        DoneCommand = new RelayCommand(HideMessageView);
        // Pages are built after NextPageCommand exists, because each page captures its Execute
        // method as the next action.
        Pages = new ObservableCollection<ExtensionWizardPageViewModel>(
            pages.Select(p => pageVmFactory.Invoke(p, NextPageCommand.Execute)));

        // Select the first view.
        CurrentPageIdx = 0;
        // Assigning 0 to an index that is already 0 skips the setter's change branch, so the first
        // page is activated here directly.
        if (Pages.FirstOrDefault() is { } firstPage)
            firstPage.IsActive = true;
    }

    private void HideMessageView(object? obj)
    {
        _closeMessageViewAction();
    }

    public new delegate ExtensionWizardViewModel Factory(IEnumerable<ExtensionWizardPage> pages, Action closeMessageViewAction);
}
