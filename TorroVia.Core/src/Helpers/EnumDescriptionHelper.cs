using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace TorroVia.Core.Helpers
{
    /// <summary>
    /// Maps enum members to and from the text of their [Description] attribute.
    /// </summary>
    public static class EnumDescriptionHelper
    {
        public static string GetDescription(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }

        public static bool TryParseDescription<T>(string description, out T value) where T : struct, Enum
        {
            foreach (var member in Enum.GetValues(typeof(T)).Cast<T>())
            {
                if (string.Equals(GetDescription(member), description, StringComparison.OrdinalIgnoreCase))
                {
                    value = member;
                    return true;
                }
            }

            value = default;
            return false;
        }
    }
}
