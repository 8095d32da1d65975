using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;

namespace TorroVia.Core.Models
{
    /// <summary>
    /// A setting that is on or off. By default the pref is read from every profile's settings file
    /// (FallbackValue where a file lacks it, the browser's own default) and written to all of them;
    /// profiles that disagree or a failed read count as not recommended.
    /// </summary>
    public abstract class BoolSettingBase : SettingBase
    {
        private bool? _value;

        protected bool FallbackValue { get; }

        /// <summary>
        /// The current value, read on first use and again on each Refresh.
        /// </summary>
        public bool Value => _value ??= ReadCurrentValue();

        public override int IntValue => Value ? 1 : 0;

        protected BoolSettingBase(IBrowser browser, ISetting parentSetting, ICytaLin log, SettingType settingType, string name, bool fallbackValue = true)
            : base(browser, parentSetting, log, settingType, name)
        {
            FallbackValue = fallbackValue;
        }

        protected virtual bool ReadCurrentValue()
        {
            return ProfileSettingHelper.GetBoolSettingValueFromAllProfileSettingFiles(_browser, Name, FallbackValue) ?? !GetRecommendation();
        }

        protected virtual bool WriteNewValue(bool newValue)
        {
            return ProfileSettingHelper.WriteBoolSettingToAllProfileSettingFiles(_browser, Name, newValue);
        }

        public bool GetRecommendation(bool skipCache = false)
        {
            return Recommendations?.GetBoolRecommendation(SettingType, skipCache) ?? RecommendationDefaults.GetBool(SettingType);
        }

        /// <summary>
        /// The recommendation as a member of the value type, ToggleState.
        /// </summary>
        protected override object GetRecommendationValue() => GetRecommendation() ? ToggleState.On : ToggleState.Off;

        public override bool IsEnabled() => Value;

        public override bool IsSetToRecommendation(bool skipCache = false) => Value == GetRecommendation(skipCache);

        public override void Refresh() => _value = ReadCurrentValue();

        public override Result Toggle() => Switch(Value ? 0 : 1);

        public override Result Switch(int value)
        {
            var success = WriteNewValue(value != 0);
            Refresh();
            return ToResult(success);
        }
    }
}
