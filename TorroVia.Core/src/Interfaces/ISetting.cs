using System;
using System.Collections.Generic;
using TorroVia.Core.Enums;

namespace TorroVia.Core.Interfaces
{
    /// <summary>
    /// One browser setting. ValueType is the enum of its possible values (PossibleValuesHelper);
    /// with two values or fewer it is shown as a toggle.
    /// </summary>
    public interface ISetting
    {
        SettingType SettingType { get; }
        Type ValueType { get; }
        ISetting ParentSetting { get; }
        List<ISetting> Children { get; }
        bool HasToggle { get; }
        int IntValue { get; }

        bool IsEnabled();
        bool IsSettable();
        bool IsSetToRecommendation(bool skipCache = false);
        object GetRecommendation();
        void Refresh();

        Result Toggle();
        Result Switch(int value);
        Result SwitchToRecommendation();
    }
}
