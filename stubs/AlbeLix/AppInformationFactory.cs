// Stand-in for the maker's AlbeLix library (not served by any registry): builds AppInformation from
// the defaults of a program's Settings (Properties/Settings.Designer.cs).
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using AlbeLix.Models;

namespace AlbeLix.Factories
{
    public static class AppInformationFactory
    {
        /// <summary>
        /// A setting named like a property of AppInformation or of its Features sets that property;
        /// every other setting, and every given additional parameter, goes to AdditionalParameters.
        /// </summary>
        public static AppInformation Create(SettingsPropertyCollection properties, IDictionary<string, string> additionalParameters = null)
        {
            var appInformation = new AppInformation();
            foreach (SettingsProperty property in properties)
            {
                if (property.DefaultValue == null) continue;
                var value = Convert.ToString(property.DefaultValue, CultureInfo.InvariantCulture);

                if (!TrySet(appInformation, property.Name, value) && !TrySet(appInformation.Features, property.Name, value))
                {
                    appInformation.AdditionalParameters[property.Name] = value;
                }
            }

            if (additionalParameters != null)
            {
                foreach (var parameter in additionalParameters)
                {
                    appInformation.AdditionalParameters[parameter.Key] = parameter.Value;
                }
            }

            return appInformation;
        }

        private static bool TrySet(object target, string name, string value)
        {
            var property = target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property == null || !property.CanWrite) return false;

            var type = property.PropertyType;
            if (type.IsEnum)
            {
                property.SetValue(target, Enum.Parse(type, value, true));
            }
            else if (type == typeof(string) || typeof(IConvertible).IsAssignableFrom(type))
            {
                property.SetValue(target, Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
