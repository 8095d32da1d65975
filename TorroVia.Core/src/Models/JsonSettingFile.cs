using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CytaLin.Commons.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorroVia.Core.Helpers;

namespace TorroVia.Core.Models
{
    /// <summary>
    /// A JSON settings file (Chromium Preferences, Gecko extensions.json). Setting names are dotted
    /// paths: "a.b", quoted segments ("sync.preferences"), [*] for every element or property,
    /// [key=value] for the array elements whose key has that value, and [n] for an index. A read
    /// of a bool through [*] is true when any match is true; a write changes every match. Reads
    /// and writes re-read the file; writes create missing objects of a plain path and save
    /// compact JSON.
    /// </summary>
    public class JsonSettingFile : SettingFile
    {
        public JsonSettingFile(string fullPath, ICytaLin log) : base(fullPath, log, FileHelper.LoadFileContent(fullPath, log))
        {
        }

        #region reading

        public override bool ReadBoolSetting(string settingName, bool fallbackValue)
        {
            var tokens = SelectValues(CurrentContent(), settingName);
            return tokens.Count == 0 ? fallbackValue : tokens.Any(t => t.Type == JTokenType.Boolean && t.Value<bool>());
        }

        public override int ReadIntSetting(string settingName, int fallbackValue) => ReadValue(settingName, fallbackValue);

        public override long ReadLongSetting(string settingName, long fallbackValue) => ReadValue(settingName, fallbackValue);

        public override string ReadStringSetting(string settingName, string fallbackValue) => ReadValue(settingName, fallbackValue);

        public override IEnumerable<string> ReadValuesFromArray(string path, string arrayPath)
        {
            var values = new List<string>();
            foreach (var token in SelectValues(CurrentContent(), path))
            {
                IEnumerable<JToken> items = token is JArray array ? array.Children() : new[] { token };
                values.AddRange(items.Select(item => arrayPath == null ? item : Select(item, arrayPath).FirstOrDefault())
                    .OfType<JValue>()
                    .Select(value => value.ToString()));
            }

            return values;
        }

        /// <summary>
        /// Reads see the file as it is now, so a long-lived instance sees what the browser wrote.
        /// </summary>
        private string CurrentContent() => FileHelper.LoadFileContent(FullPath, _log).Content;

        private T ReadValue<T>(string settingName, T fallbackValue)
        {
            try
            {
                var token = SelectValues(CurrentContent(), settingName).FirstOrDefault();
                return token is JValue { Value: not null } ? token.ToObject<T>() : fallbackValue;
            }
            catch (Exception e)
            {
                _log?.Error($"Could not read {settingName} from {FullPath}", e);
                return fallbackValue;
            }
        }

        #endregion

        #region writing

        public override bool WriteBoolSetting(string settingName, bool value) => Write(settingName, new JValue(value));

        public override bool WriteIntSetting(string settingName, int value) => Write(settingName, new JValue(value));

        public override bool WriteStringSetting(string settingName, string value) => Write(settingName, new JValue(value));

        public override bool RemoveSetting(string settingName)
        {
            return Edit(root =>
            {
                foreach (var token in Select(root, settingName))
                {
                    (token.Parent is JProperty property ? property : token).Remove();
                }
                return true;
            });
        }

        public override bool RemoveValueFromArray(string path, string value)
        {
            return Edit(root =>
            {
                var removed = Select(root, path).OfType<JArray>()
                    .SelectMany(array => array.Children().OfType<JValue>().Where(item => item.ToString() == value).ToList())
                    .ToList();
                removed.ForEach(item => item.Remove());
                return removed.Count > 0;
            });
        }

        private bool Write(string settingName, JValue value)
        {
            return Edit(root =>
            {
                var tokens = Select(root, settingName);
                if (tokens.Count > 0)
                {
                    tokens.ForEach(token => token.Replace(value.DeepClone()));
                    return true;
                }

                // Only a plain dotted path can be created.
                var segments = SplitPath(settingName).Select(Unquote).ToList();
                if (segments.Any(s => s.Contains('[')))
                {
                    return false;
                }

                var parent = root;
                foreach (var segment in segments.Take(segments.Count - 1))
                {
                    if (parent[segment] is not JObject child)
                    {
                        child = new JObject();
                        parent[segment] = child;
                    }
                    parent = child;
                }
                parent[segments.Last()] = value;
                return true;
            });
        }

        /// <summary>
        /// Re-reads the file, applies the change and saves when the change reports true.
        /// </summary>
        private bool Edit(Func<JObject, bool> change)
        {
            try
            {
                var content = FileHelper.LoadFileContent(FullPath, _log).Content;
                var root = string.IsNullOrWhiteSpace(content) ? new JObject() : (JObject)Parse(content);
                return change(root) && WriteNewContentToSettingFile(root.ToString(Formatting.None));
            }
            catch (Exception e)
            {
                _log?.Error($"Could not change {FullPath}", e);
                return false;
            }
        }

        #endregion

        #region paths

        private List<JToken> SelectValues(string content, string path)
        {
            try
            {
                return string.IsNullOrWhiteSpace(content) ? new List<JToken>() : Select(Parse(content), path);
            }
            catch (Exception e)
            {
                _log?.Error($"Could not read {path} from {FullPath}", e);
                return new List<JToken>();
            }
        }

        private static JToken Parse(string content)
        {
            using var reader = new JsonTextReader(new StringReader(content)) { DateParseHandling = DateParseHandling.None };
            return JToken.ReadFrom(reader);
        }

        /// <summary>
        /// The tokens at the path; e.g. addons[id=a@b.de].active gives the active value of the
        /// addons whose id is a@b.de.
        /// </summary>
        internal static List<JToken> Select(JToken root, string path)
        {
            IEnumerable<JToken> tokens = new[] { root };
            foreach (var segment in SplitPath(path))
            {
                var bracket = segment.StartsWith("\"") ? segment.IndexOf('[', segment.IndexOf('"', 1)) : segment.IndexOf('[');
                var name = Unquote(bracket < 0 ? segment : segment.Substring(0, bracket));
                if (name.Length > 0)
                {
                    tokens = tokens.OfType<JObject>().Select(o => o[name]).Where(t => t != null);
                }

                for (var start = bracket; start >= 0; start = segment.IndexOf('[', start + 1))
                {
                    var inner = segment.Substring(start + 1, segment.IndexOf(']', start) - start - 1);
                    var equals = inner.IndexOf('=');
                    var items = tokens.Where(t => t is JContainer).SelectMany(t => t is JObject o ? o.PropertyValues() : t.Children());
                    tokens = inner == "*" ? items
                        : int.TryParse(inner, out var index) ? tokens.OfType<JArray>().Where(a => index < a.Count).Select(a => a[index])
                        : items.OfType<JObject>().Where(o => o[inner.Substring(0, equals)]?.ToString() == inner.Substring(equals + 1));
                }
            }

            return tokens.ToList();
        }

        /// <summary>
        /// Splits on the dots that stand outside quotes and brackets.
        /// </summary>
        private static IEnumerable<string> SplitPath(string path)
        {
            var current = new StringBuilder();
            var inQuotes = false;
            var depth = 0;
            foreach (var c in path)
            {
                if (c == '"') inQuotes = !inQuotes;
                else if (!inQuotes && c == '[') depth++;
                else if (!inQuotes && c == ']') depth--;

                if (c == '.' && !inQuotes && depth == 0)
                {
                    yield return current.ToString();
                    current.Clear();
                }
                else
                {
                    current.Append(c);
                }
            }
            yield return current.ToString();
        }

        private static string Unquote(string segment) => segment.Length > 1 && segment.StartsWith("\"") && segment.EndsWith("\"") ? segment.Substring(1, segment.Length - 2) : segment;

        #endregion
    }
}
