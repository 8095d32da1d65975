/*
 * Presents one browser setting to the view. It reads the setting's state through ISetting and
 * writes changes back either as a toggle or as an integer choice. It also keeps a collection of
 * child view models. A user edit first passes a preference-sync check that may show a dialog, then
 * calls Toggle or Switch on the setting. On success it publishes SettingValueChangedEvent, and
 * Refresh re-raises the derived properties. The instance listens for RecommendationChangedEvent
 * for its own SettingType and for language changes, and Dispose detaches both handlers,
 * recursively for every child.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Interfaces;
using AlbeLix.Commands;
using AlbeLix.Extensions;
using AlbeLix.Extensions.System.Threading.Tasks;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AntiBrowserSpy.Commons.Model;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using AntiBrowserSpy.Services;
using AntiBrowserSpy.ViewModel.ViewModels.Interfaces;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class BrowserSettingViewModel : AntiBrowserSpyBaseViewModel, IHasInteractionNeededProperty, IDisposable
    {
        #region Fields

        /// <summary>
        /// Also passed to PossibleValueDto, so the labels of the possible values use the same key
        /// prefix as the setting texts.
        /// </summary>
        private static readonly string _translationPrefix = "AntiBrowserSpy.Settings.";

        /// <summary>
        /// The prefix followed by the SettingType member name, fixed in the constructor; for a
        /// member named X the title key becomes AntiBrowserSpy.Settings.X.Title.
        /// </summary>
        private readonly string _translationBaseName;

        private readonly ILanguage _language;
        private readonly MessageDialogService _messageDialogService;
        private readonly AppSettings _appSettings;
        private readonly ISetting _setting;

        /// <summary>
        /// Token returned by Subscribe; Dispose needs it to remove the handler, and without it the
        /// handler would stay registered after disposal.
        /// </summary>
        private readonly Guid _recommendationChangedSubscription;

        private ObservableCollection<PossibleValueDto> _possibleValues;
        private ObservableCollection<BrowserSettingViewModel> _children;

        #endregion Fields

        #region Properties


        public ICommand ToggleCommand { get; }
        public BrowserViewModel BrowserViewModel { get; set; }

        /// <summary>
        /// Derived only from IsSetToRecommendation and assignments are ignored, which is why
        /// Refresh raises its change notification next to IsSetToRecommendation.
        /// </summary>
        public bool InteractionNeeded
        {
            get => !IsSetToRecommendation;
            set { }
        }

        public bool IsEnabled => _setting.IsEnabled();

        public bool IsSetToRecommendation => _setting.IsSetToRecommendation();
        public bool IsSetToRecommendationSkipCache => _setting.IsSetToRecommendation(true);

        public bool IsSettable => _setting.IsSettable();
        public bool IsChild => _setting.ParentSetting != null;
        public string Title => _language.GetTranslation($"{_translationBaseName}.Title");
        public string Description => _language.GetTranslation($"{_translationBaseName}.Description");
        public string LongDescription => _language.GetTranslation($"{_translationBaseName}.LongDescription");

        public bool HasToggle => _setting.HasToggle;

        /// <summary>
        /// The setter starts the async sync check and returns at once without awaiting it, so the
        /// stored value changes later or not at all, and any exception is only logged.
        /// </summary>
        public int IntValue
        {
            get => _setting.IntValue;
            set => SetIntValueWithPreferenceSyncCheckAsync(value).WithExceptionLogging(Log);
        }

        public ObservableCollection<PossibleValueDto> PossibleValues
        {
            get => _possibleValues;
            set => SetProperty(ref _possibleValues, value);
        }

        public ObservableCollection<BrowserSettingViewModel> Children
        {
            get => _children;
            set => SetProperty(ref _children, value);
        }

        /// <summary>
        /// Children alone are not enough for GeckoTrackingProtection, whose children count only
        /// while TrackingProtectionSettingIsCustom holds; with children present but IntValue 1 on a
        /// FirefoxPrivate browser, IsParent is false. Refresh re-raises it because it depends on
        /// IntValue.
        /// </summary>
        public bool IsParent => Children.Count > 0 && (_setting.SettingType != SettingType.GeckoTrackingProtection || TrackingProtectionSettingIsCustom());

        #endregion Properties

        public delegate BrowserSettingViewModel Factory(ISetting setting, BrowserViewModel browserViewModel);

        public BrowserSettingViewModel(
            IAbLog log,
            ILanguage language,
            IMessageHub messageHub,
            AppSettings appSettings,
            MessageDialogService messageDialogService,
            ISetting setting,
            BrowserViewModel browserViewModel) : base(log, messageHub)
        {
            _language = language;
            _appSettings = appSettings;
            _messageDialogService = messageDialogService;
            _setting = setting;
            BrowserViewModel = browserViewModel;
            _translationBaseName = _translationPrefix + Enum.GetName(typeof(SettingType), _setting.SettingType);

            _children = new ObservableCollection<BrowserSettingViewModel>();

            _recommendationChangedSubscription = MessageHub.Subscribe<RecommendationChangedEvent>(OnRecommendationChanged);

            // A setting is edited either through ToggleCommand or through PossibleValues, and the
            // member not used stays null.
            if (HasToggle)
            {
                ToggleCommand = new RelayCommand(Toggle, CanToggle);
            }
            else
            {
                PossibleValues = GetPossibleValues();
            }

            _language.LanguageChanged += LanguageChange;
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_recommendationChangedSubscription);
            _language.LanguageChanged -= LanguageChange;
            // Children are disposed here, so this instance is responsible for the lifetime of the
            // view models in its collection.
            foreach(var child in Children)
            {
                child.Dispose();
            }
        }

        /// <summary>
        /// Translations are looked up on every property get, so raising the three notifications is
        /// enough to make bindings fetch the texts in the new language.
        /// </summary>
        private void LanguageChange(LanguageMeta newLanguage)
        {
            InvokePropertyChanged(nameof(Title));
            InvokePropertyChanged(nameof(Description));
            InvokePropertyChanged(nameof(LongDescription));
        }

        /// <summary>
        /// Publishes only when the setting reports success; unlike ToggleInternally it neither
        /// calls Refresh nor publishes IsSetToRecommendationChangedEvent.
        /// </summary>
        public void SwitchToRecommendation()
        {
            if (_setting.SwitchToRecommendation() == Result.Success)
            {
                MessageHub.PublishOnUIThread(new SettingValueChangedEvent(BrowserViewModel.BrowserType, _setting.SettingType));
            }
        }

        #region Methods

        /// <summary>
        /// Reloads the underlying setting before any notification so bindings read fresh values;
        /// each child is refreshed the same way before this node raises its own notifications.
        /// </summary>
        public void Refresh()
        {
            _setting.Refresh();
            foreach(var child in Children)
            {
                child.Refresh();
            }
            InvokePropertyChanged(nameof(IsEnabled));
            InvokePropertyChanged(nameof(IsSetToRecommendation));
            InvokePropertyChanged(nameof(InteractionNeeded));

            InvokePropertyChanged(nameof(IntValue));
            InvokePropertyChanged(nameof(IsParent));
        }

        private void OnRecommendationChanged(RecommendationChangedEvent message)
        {
            if (message.RecommendationChangeType == RecommendationChangeType.Settings && message.SettingType == _setting.SettingType)
            {
                // The current value is read before the list is replaced so the same value can be
                // handed back afterwards.
                var tempIntValue = IntValue;

                // Rebuilt because each entry's IsRecommendation flag was computed from the
                // recommendation that just changed.
                PossibleValues = GetPossibleValues();
                // SwitchInternally, not the IntValue setter, which would ask about browser sync;
                // it skips the write when the value is unchanged.
                SwitchInternally(tempIntValue);

                // Re-raises the recommendation-dependent properties, such as IsSetToRecommendation
                // and InteractionNeeded, so they are read again.
                Refresh();
            }
        }

        /// <summary>
        /// The toggle command is enabled only while the setting reports itself settable.
        /// </summary>
        private bool CanToggle(object obj) => IsSettable;
        private void Toggle(object obj) => ToggleWithPreferenceSyncCheckAsync().WithExceptionLogging(Log);

        /// <summary>
        /// The sync warning appears only when the browser syncs preferences and the user has not
        /// hidden the warning. OK aborts without toggling, Yes turns sync off and then toggles, and
        /// No toggles with sync left on. Any other dialog result does nothing.
        /// </summary>
        private async Task ToggleWithPreferenceSyncCheckAsync()
        {
            if (BrowserViewModel.IsPreferencesSyncEnabled() && !_appSettings.HidePreferenceSyncronisationWarning)
            {
                switch (await _messageDialogService.ShowPreferenceSyncActiveMessage(new List<BrowserViewModel> { BrowserViewModel }))
                {
                    case MessageBoxResult.OK: //Do nothing
                        break;

                    case MessageBoxResult.Yes:
                        BrowserViewModel.DisablePreferencesSync();
                        ToggleInternally();
                        break;

                    case MessageBoxResult.No:
                        ToggleInternally();
                        break;
                }
            }
            else
            {
                ToggleInternally();
            }
        }

        /// <summary>
        /// Both events are published only on success, but Refresh runs in every case, so after a
        /// failed toggle the view falls back to the setting's actual state.
        /// </summary>
        private void ToggleInternally()
        {
            if (_setting.Toggle() == Result.Success)
            {
                MessageHub.PublishOnUIThread(new SettingValueChangedEvent(BrowserViewModel.BrowserType, _setting.SettingType));
                MessageHub.PublishOnUIThread(new IsSetToRecommendationChangedEvent(BrowserViewModel.BrowserType, _setting.SettingType));
            }
            Refresh();
        }

        /// <summary>
        /// Same dialog flow as toggling. On OK nothing is written, and raising IntValue makes the
        /// bound control read the unchanged stored value again, undoing the selection in the view.
        /// </summary>
        private async Task SetIntValueWithPreferenceSyncCheckAsync(int value)
        {
            if (BrowserViewModel.IsPreferencesSyncEnabled() && !_appSettings.HidePreferenceSyncronisationWarning)
            {
                switch (await _messageDialogService.ShowPreferenceSyncActiveMessage(new List<BrowserViewModel> { BrowserViewModel }))
                {
                    case MessageBoxResult.OK:
                        InvokePropertyChanged(nameof(IntValue));
                        break;

                    case MessageBoxResult.Yes:
                        BrowserViewModel.DisablePreferencesSync();
                        SwitchInternally(value);
                        break;

                    case MessageBoxResult.No:
                        SwitchInternally(value);
                        break;
                }
            }
            else
            {
                SwitchInternally(value);
            }
        }

        /// <summary>
        /// Skips Switch when the value is already current. On success it refreshes before
        /// publishing, so this view model already reports the new value when subscribers react; a
        /// failed switch changes nothing and raises no notification.
        /// </summary>
        private void SwitchInternally(int value)
        {
            if (IntValue != value && _setting.Switch(value) == Result.Success)
            {
                Refresh();
                MessageHub.PublishOnUIThread(new SettingValueChangedEvent(BrowserViewModel.BrowserType, _setting.SettingType));
            }
        }

        /// <summary>
        /// Builds one entry per member of the setting's value enum, in Enum.GetValues order.
        /// </summary>
        private ObservableCollection<PossibleValueDto> GetPossibleValues()
        {
            ObservableCollection<PossibleValueDto> possibleValues = new ObservableCollection<PossibleValueDto>();
            foreach (var value in Enum.GetValues(_setting.ValueType))
            {
                // An entry is flagged when its integer value equals that of the current
                // recommendation, with both sides passed through Enum.Parse on their string form;
                // a recommendation whose ToString gives 1, or the name of the member with value 1,
                // flags only that member.
                var possibleValue = new PossibleValueDto(_language, _translationPrefix, _setting.ValueType.Name, value.ToString())
                {
                    IsRecommendation = (int)Enum.Parse(_setting.ValueType, value.ToString()) == (int)Enum.Parse(_setting.ValueType, _setting.GetRecommendation().ToString())
                };

                possibleValues.Add(possibleValue);
            }

            return possibleValues;
        }

        /// <summary>
        /// Only GeckoTrackingProtection on FirefoxDeveloper or FirefoxPrivate can count as custom,
        /// and only while IntValue is 2; every other combination returns false.
        /// </summary>
        private bool TrackingProtectionSettingIsCustom()
        {
            if (BrowserViewModel.BrowserType == BrowserType.FirefoxDeveloper || BrowserViewModel.BrowserType == BrowserType.FirefoxPrivate)
            {
                if (_setting.SettingType == SettingType.GeckoTrackingProtection)
                {
                    return IntValue == 2;
                }
            }
            return false;
        }

        #endregion Methods
    }
}
