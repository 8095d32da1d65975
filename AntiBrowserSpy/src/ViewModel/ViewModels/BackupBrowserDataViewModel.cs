/*
 * Holds one browser's backup choices: a list of per-data-type selection view models plus a master
 * check flag for the whole browser. The constructor turns each requested backup data type into a
 * child through the injected factory, builds a tooltip view model from the language, browser type
 * and version, and wires a command that pushes the master flag down to every child.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using TorroVia.Core.Enums;
using AlbeLix.Commands;
using AbLanguage.Interface;

namespace AntiBrowserSpy.ViewModel.ViewModels;

public sealed class BackupBrowserDataViewModel : AntiBrowserSpyBaseViewModel
{
    /// <summary>
    /// The delegate takes only the per-instance arguments, so the data-type factory and language
    /// parameters are filled in by whatever produces the delegate.
    /// </summary>
    public delegate BackupBrowserDataViewModel Factory(BrowserType browserType, string browserVersion, IEnumerable<BackupDataType> backupDataTypes);

    private readonly BackupDataTypeViewModel.Factory _createBackupDataTypeVm;

    public BrowserType BrowserType { get; }

    public string BrowserVersion { get; }

    public string BrowserName => BrowserType.ToString();

    /// <summary>
    /// Starts true to match each child's default checked state, so a new instance shows everything
    /// selected.
    /// </summary>
    public bool IsBrowserChecked { get; set; } = true;

    public ObservableCollection<BackupDataTypeViewModel> BackupDataTypeViewModels { get; private set; }

    public IconToolTipViewModel IconToolTipViewModel { get; }

    public ICommand ToggleAllBackupDataTypesCommand { get; }

    public BackupBrowserDataViewModel(BackupDataTypeViewModel.Factory backupDataTypeVmFactory, ILanguage language, BrowserType browserType, string browserVersion, IEnumerable<BackupDataType> backupDataTypes)
    {
        _createBackupDataTypeVm = backupDataTypeVmFactory;
        BrowserType = browserType;
        BrowserVersion = browserVersion;
        InitBackupDataTypeViewModels(backupDataTypes);
        IconToolTipViewModel = new IconToolTipViewModel(language, BrowserType, browserVersion);
        ToggleAllBackupDataTypesCommand = new RelayCommand(ToggleAllBackupDataTypes);
    }

    /// <summary>
    /// The ObservableCollection constructor enumerates the Select right away, so the factory runs
    /// once per entry here; an empty input gives an empty list and duplicate types give duplicate
    /// children.
    /// </summary>
    private void InitBackupDataTypeViewModels(IEnumerable<BackupDataType> backupDataTypes) =>
        BackupDataTypeViewModels = new(backupDataTypes.Select(bdt => _createBackupDataTypeVm(bdt)));

    /// <summary>
    /// Sets the children rather than flipping them: if IsBrowserChecked is false, every child
    /// becomes unchecked, even those already unchecked; the command parameter is ignored.
    /// </summary>
    private void ToggleAllBackupDataTypes(object obj)
    {
        foreach (var backupDataTypeViewModel in BackupDataTypeViewModels)
        {
            backupDataTypeViewModel.IsChecked = IsBrowserChecked;
        }
    }
}
