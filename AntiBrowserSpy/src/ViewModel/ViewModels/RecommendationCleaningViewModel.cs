/*
 * Presents one cleaning data type with localized title and description texts and a toggle that
 * flips its cleaning setting. The setting itself lives in RecommendationService; IsEnabled and
 * IsSetToRecommendation are local copies that are reread from the service after every change.
 * Toggle writes, rereads, then publishes RecommendationChangedEvent; every instance listens, and
 * only the ones for the same cleaning type refresh, which keeps several views of one type in step.
 * Dispose removes the hub subscription, so an instance keeps reacting to events until it is
 * disposed.
 */
using System;
using System.Windows.Input;
using TorroVia.Core.Enums;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AbLanguage.Interface;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model.Events;
using Easy.MessageHub;

namespace AntiBrowserSpy.ViewModel.ViewModels;

public sealed class RecommendationCleaningViewModel : AntiBrowserSpyBaseViewModel, IDisposable
{
    public delegate RecommendationCleaningViewModel Factory(CleaningDataType cleaningDataType);

    private readonly ILanguage _language;
    /// <summary>
    /// Token returned by Subscribe; Dispose needs it to remove exactly this handler.
    /// </summary>
    private readonly Guid _recommendationChangedSubscription;
    private readonly RecommendationService _recommendationService;
    private bool _isEnabled;
    /// <summary>
    /// True when the current setting equals the service default, e.g. default true and enabled true
    /// gives true; after one toggle to false it becomes false.
    /// </summary>
    private bool _isSetToRecommendation;

    public CleaningDataType CleaningDataType { get; }
    public bool HasToggle { get; set; }

    /// <summary>
    /// Each text uses the key "AntiBrowserSpy.Cleanings.", then the enum member name, then
    /// ".Title", ".Description" or ".LongDescription".
    /// </summary>
    public string Title => _language.GetTranslation($"AntiBrowserSpy.Cleanings.{Enum.GetName(typeof(CleaningDataType), CleaningDataType)}.Title");

    public string Description => _language.GetTranslation($"AntiBrowserSpy.Cleanings.{Enum.GetName(typeof(CleaningDataType), CleaningDataType)}.Description");

    public string LongDescription => _language.GetTranslation($"AntiBrowserSpy.Cleanings.{Enum.GetName(typeof(CleaningDataType), CleaningDataType)}.LongDescription");

    public bool IsSetToRecommendation
    {
        get => _isSetToRecommendation;
        set => SetProperty(ref _isSetToRecommendation, value);
    }

    public bool IsEnabled
    {
        get => _isEnabled;
        set => SetProperty(ref _isEnabled, value);
    }

    public ICommand ToggleCommand { get; }

    public RecommendationCleaningViewModel(ILanguage language, IMessageHub messageHub, RecommendationService recommendationService, CleaningDataType cleaningDataType) : base(messageHub)
    {
        _language = language;
        CleaningDataType = cleaningDataType;
        _recommendationService = recommendationService;
        _recommendationChangedSubscription = MessageHub.Subscribe<RecommendationChangedEvent>(OnRecommendationChanged);
        ToggleCommand = new RelayCommand(Toggle);

        // Initial state comes from the service before any toggle, with the same call and
        // comparison as in Toggle and OnRecommendationChanged.
        IsEnabled = _recommendationService.GetCleaningRecommendation(CleaningDataType, false);
        IsSetToRecommendation = _recommendationService.GetDefaultCleaningRecommendation(CleaningDataType) == IsEnabled;
    }

    public void Dispose() => MessageHub.Unsubscribe(_recommendationChangedSubscription);

    private void Toggle(object obj)
    {
        // Writes the negation, then reads the value back instead of trusting the local copy, so
        // IsEnabled shows whatever the service actually stored.
        _recommendationService.SetCleaningRecommendation(CleaningDataType, !IsEnabled);
        IsEnabled = _recommendationService.GetCleaningRecommendation(CleaningDataType, false);
        IsSetToRecommendation = _recommendationService.GetDefaultCleaningRecommendation(CleaningDataType) == IsEnabled;
        // This instance also receives its own event and simply rereads the same values.
        MessageHub.PublishOnUIThread(new RecommendationChangedEvent(CleaningDataType));
    }

    private void OnRecommendationChanged(RecommendationChangedEvent message)
    {
        // Ignores non-cleaning changes and cleaning changes for other data types.
        if (message.RecommendationChangeType != RecommendationChangeType.Cleaning ||
            message.CleaningDataType != CleaningDataType)
        {
            return;
        }

        IsEnabled = _recommendationService.GetCleaningRecommendation(CleaningDataType, false);
        IsSetToRecommendation = _recommendationService.GetDefaultCleaningRecommendation(CleaningDataType) == IsEnabled;
    }
}
