/*
 * Represents one selectable backup data type, with a checked flag that starts true and raises
 * change notification, and a display name looked up from the language service. The lookup key is
 * the prefix followed by the enum member's name, built on every read of Name, so a language switch
 * is picked up the next time the name is read.
 */
using System;
using TorroVia.Core.Enums;
using AbLanguage.Interface;

namespace AntiBrowserSpy.ViewModel.ViewModels;

public sealed class BackupDataTypeViewModel : AntiBrowserSpyBaseViewModel
{
    public delegate BackupDataTypeViewModel Factory(BackupDataType backupDataType);

    private const string _translationPrefix = "AntiBrowserSpy.BackupDataType.";

    private readonly ILanguage _language;
    private bool _isChecked = true;

    public bool IsChecked
    {
        get => _isChecked;
        set => SetProperty(ref _isChecked, value);
    }

    public BackupDataType BackupDataType { get; private set; }

    public string Name => _language.GetTranslation($"{_translationPrefix}{Enum.GetName(typeof(BackupDataType), BackupDataType)}");

    public BackupDataTypeViewModel(ILanguage language, BackupDataType backupDataType)
    {
        _language = language;
        BackupDataType = backupDataType;
    }
}
