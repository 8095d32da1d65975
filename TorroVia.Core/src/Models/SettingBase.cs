using System;
using System.Collections.Generic;
using CytaLin.Commons.Interfaces;
using TorroVia.Core.Enums;
using TorroVia.Core.Helpers;
using TorroVia.Core.Interfaces;
using TorroVia.Core.Service;

namespace TorroVia.Core.Models
{
    /// <summary>
    /// What bool and int settings share: the pref name, the value type, the parent, which lists
    /// the setting among its children, and the recommendation service of the browser.
    /// </summary>
    public abstract class SettingBase : ISetting
    {
        protected readonly IBrowser _browser;
        protected readonly ICytaLin _log;

        public SettingType SettingType { get; }
        public Type ValueType { get; }
        public ISetting ParentSetting { get; }
        public List<ISetting> Children { get; } = new List<ISetting>();
        public bool HasToggle => Enum.GetValues(ValueType).Length <= 2;
        public abstract int IntValue { get; }

        /// <summary>
        /// The name of the pref in the browser's settings files.
        /// </summary>
        protected string Name { get; }

        protected SettingBase(IBrowser browser, ISetting parentSetting, ICytaLin log, SettingType settingType, string name)
        {
            _browser = browser;
            _log = log;
            ParentSetting = parentSetting;
            SettingType = settingType;
            Name = name;
            ValueType = PossibleValuesHelper.GetValueType(settingType);
            parentSetting?.Children.Add(this);
        }

        /// <summary>
        /// A child can be changed only while its parent is enabled.
        /// </summary>
        public virtual bool IsSettable() => ParentSetting == null || ParentSetting.IsEnabled();

        public abstract bool IsEnabled();
        public abstract bool IsSetToRecommendation(bool skipCache = false);
        public abstract void Refresh();
        public abstract Result Toggle();
        public abstract Result Switch(int value);

        object ISetting.GetRecommendation() => GetRecommendationValue();

        /// <summary>
        /// Switches the setting first, then its children, which can be set only while it is
        /// enabled.
        /// </summary>
        public Result SwitchToRecommendation()
        {
            var result = Switch(Convert.ToInt32(GetRecommendationValue()));
            foreach (var child in Children)
            {
                if (child.SwitchToRecommendation() != Result.Success)
                {
                    result = Result.Failure;
                }
            }

            return result;
        }

        protected abstract object GetRecommendationValue();

        protected RecommendationService Recommendations => _browser?.GetRecommendationService();

        protected static Result ToResult(bool success) => success ? Result.Success : Result.Failure;
    }
}
