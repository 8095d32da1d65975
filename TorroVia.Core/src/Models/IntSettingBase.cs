using System.Linq;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;

namespace TorroVia.Core.Models
{
    /// <summary>
    /// A setting with one of the values of its value type. FallbackValue is the browser's own
    /// default for a missing pref, recommendedValue the value recommended when no recommendation
    /// service is given, and disabledValue the value that counts as off. A setting with two values
    /// is toggled between the recommended and the off value, and its recommendation is kept as a
    /// bool (on = recommended value).
    /// </summary>
    public abstract class IntSettingBase : SettingBase
    {
        private readonly int _recommendedValue;
        private readonly int _disabledValue;
        private int? _value;

        protected int FallbackValue { get; }

        public int Value => _value ??= ReadCurrentValue();

        public override int IntValue => Value;

        protected IntSettingBase(IBrowser browser, ISetting parentSetting, ICytaLin log, SettingType settingType, string name, int fallbackValue, int recommendedValue, int disabledValue = 0)
            : base(browser, parentSetting, log, settingType, name)
        {
            FallbackValue = fallbackValue;
            _recommendedValue = recommendedValue;
            _disabledValue = disabledValue;
        }

        protected virtual int ReadCurrentValue()
        {
            return ProfileSettingHelper.GetIntSettingValueFromAllProfileSettingFiles(_browser, Name, FallbackValue)
                   ?? PossibleValuesHelper.GetValueList(ValueType).FirstOrDefault(x => x != GetRecommendation());
        }

        protected virtual bool WriteNewValue(int newValue)
        {
            return ProfileSettingHelper.WriteIntSettingToAllProfileSettingFiles(_browser, Name, newValue);
        }

        public int? GetRecommendation(bool skipCache = false)
        {
            if (HasToggle)
            {
                var on = Recommendations?.GetBoolRecommendation(SettingType, skipCache) ?? RecommendationDefaults.GetBool(SettingType);
                return on ? _recommendedValue : _disabledValue;
            }

            return Recommendations?.GetIntRecommendation(SettingType, skipCache) ?? _recommendedValue;
        }

        protected override object GetRecommendationValue() => GetRecommendation();

        public override bool IsEnabled() => Value != _disabledValue;

        public override bool IsSetToRecommendation(bool skipCache = false) => Value == GetRecommendation(skipCache);

        public override void Refresh() => _value = ReadCurrentValue();

        public override Result Toggle() => Switch(IsEnabled() ? _disabledValue : _recommendedValue);

        public override Result Switch(int value)
        {
            var success = WriteNewValue(value);
            Refresh();
            return ToResult(success);
        }
    }
}
