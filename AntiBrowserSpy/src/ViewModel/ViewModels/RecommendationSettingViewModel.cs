/*
 * Edits the user's recommendation for one SettingType through RecommendationService rather than a
 * browser setting. The constructor picks a mode from the value enum: more than two members gives a
 * PossibleValues list bound to Value, otherwise a toggle bound to IsEnabled. A three-member enum,
 * for example, yields a list with HasToggle false. Every user change is written to the service and
 * announced as RecommendationChangedEvent. This instance also receives that event and uses it to
 * reload its state and compare it against the service's default. Dispose removes the subscription.
 */
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Service;
using AlbeLix.Commands;
using AbLanguage.Interface;
using AntiBrowserSpy.Helpers;
using AntiBrowserSpy.Model;
using AntiBrowserSpy.Model.Events;
using Easy.MessageHub;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace AntiBrowserSpy.ViewModel.ViewModels
{
    public sealed class RecommendationSettingViewModel : AntiBrowserSpyBaseViewModel, IDisposable
    {
        #region Fields

        private const string _translationPrefix = "AntiBrowserSpy.Settings.";

        private readonly ILanguage _language;
        private readonly RecommendationService _recommendationService;
        private readonly Guid _recommendationChangedSubscription;

        private bool _isEnabled;
        /// <summary>
        /// True when the stored recommendation equals the service's default, not when a browser
        /// matches the recommendation.
        /// </summary>
        private bool _isSetToRecommendation;
        private int _value;
        private ObservableCollection<PossibleValueDto> _possibleValues;

        #endregion Fields

        #region Properties

        public SettingType SettingType { get; }

        public ICommand ToggleCommand { get; set; }

        public bool HasToggle { get; set; }

        public string Title => _language.GetTranslation($"{_translationPrefix}{Enum.GetName(typeof(SettingType), SettingType)}.Title");
        public string Description => _language.GetTranslation($"{_translationPrefix}{Enum.GetName(typeof(SettingType), SettingType)}.Description");
        public string LongDescription => _language.GetTranslation($"{_translationPrefix}{Enum.GetName(typeof(SettingType), SettingType)}.LongDescription");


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

        public int Value
        {
            get => _value;
            set
            {
                // Writes to the service before updating the field and publishing, so event
                // handlers, this instance's OnRecommendationChanged included, read the new value
                // back from the service.
                _recommendationService.SetIntRecommendation(SettingType, value);
                SetProperty(ref _value, value);
                MessageHub.PublishOnUIThread(new RecommendationChangedEvent(SettingType));
            }
        }

        public ObservableCollection<PossibleValueDto> PossibleValues
        {
            get => _possibleValues;
            set => SetProperty(ref _possibleValues, value);
        }

        #endregion Properties

        public delegate RecommendationSettingViewModel Factory(SettingType settingType);

        public RecommendationSettingViewModel(
            ILanguage language,
            IMessageHub messageHub,
            RecommendationService recommendationService,
            SettingType settingType) : base(messageHub)
        {
            _language = language;
            _recommendationService = recommendationService;
            SettingType = settingType;

            _recommendationChangedSubscription = MessageHub.Subscribe<RecommendationChangedEvent>(OnRecommendationChanged);

            ToggleCommand = new RelayCommand(Toggle);

            // The size of the value enum decides the editing mode here, while
            // OnRecommendationChanged branches on IsBoolSetting instead.
            if (Enum.GetValues(PossibleValuesHelper.GetValueType(SettingType)).Length > 2)
            {
                HasToggle = false;
                PossibleValues = GetPossibleValueNames();

                // Assigned to the field rather than Value because the setter would write the
                // recommendation back and publish an event during construction.
                _value = recommendationService.GetIntRecommendation(SettingType);
                InvokePropertyChanged(nameof(Value));

                IsSetToRecommendation = recommendationService.GetDefaultIntRecommendation(SettingType) == Value;
            }
            else
            {
                HasToggle = true;
                IsEnabled = _recommendationService.GetBoolRecommendation(SettingType);

                IsSetToRecommendation = _recommendationService.GetDefaultBoolRecommendation(SettingType) == IsEnabled;
            }
        }

        public void Dispose()
        {
            MessageHub.Unsubscribe(_recommendationChangedSubscription);
        }

        /// <summary>
        /// Writes the negated value, then reads it back from the service instead of assuming the
        /// write took effect.
        /// </summary>
        private void Toggle(object obj)
        {
            _recommendationService.SetBoolRecommendation(SettingType, !IsEnabled);
            IsEnabled = _recommendationService.GetBoolRecommendation(SettingType);
            IsSetToRecommendation = _recommendationService.GetDefaultBoolRecommendation(SettingType) == IsEnabled;
            MessageHub.PublishOnUIThread(new RecommendationChangedEvent(SettingType));
        }

        /// <summary>
        /// Also runs for events this instance published itself, so after a Value or Toggle change
        /// the state is loaded from the service again. Events for other setting types or other
        /// change types are ignored.
        /// </summary>
        private void OnRecommendationChanged(RecommendationChangedEvent message)
        {
            if (message.RecommendationChangeType == RecommendationChangeType.Settings && message.SettingType == SettingType)
            {
                if (SettingType.IsBoolSetting())
                {
                    IsEnabled = _recommendationService.GetBoolRecommendation(SettingType);
                    IsSetToRecommendation = _recommendationService.GetDefaultBoolRecommendation(SettingType) == IsEnabled;
                }
                else
                {
                    // Uses the field, not the setter, so reloading neither writes back nor
                    // publishes, which would otherwise raise a new event for every event handled.
                    _value = _recommendationService.GetIntRecommendation(SettingType);
                    InvokePropertyChanged(nameof(Value));
                    IsSetToRecommendation = _value == _recommendationService.GetDefaultIntRecommendation(SettingType);
                }
            }
        }
        /// <summary>
        /// Marks the entry that matches the default recommendation, whereas BrowserSettingViewModel
        /// marks the current one. The cast unboxes each enum value to int, which works for
        /// int-backed enums.
        /// </summary>
        private ObservableCollection<PossibleValueDto> GetPossibleValueNames()
        {
            ObservableCollection<PossibleValueDto> possibleValues = new ObservableCollection<PossibleValueDto>();

            var valueType = PossibleValuesHelper.GetValueType(SettingType);
            foreach (var value in Enum.GetValues(valueType))
            {
                var possibleValue = new PossibleValueDto(_language, _translationPrefix, valueType.Name, value.ToString())
                {
                    IsRecommendation = (int)value == _recommendationService.GetDefaultIntRecommendation(SettingType)
                };

                possibleValues.Add(possibleValue);
            }

            return possibleValues;
        }
    }
}
