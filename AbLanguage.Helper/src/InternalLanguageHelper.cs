/*
 * Loads a XAML language file as a ResourceDictionary and finds its LanguageMeta entry, returning
 * null rather than throwing when the file, key or entry is missing.
 */
using System.Linq;
using System.Windows;
using AbLanguage.Model;
using System.IO;
using System.Windows.Markup;

namespace AbLanguage.Helper
{
    internal static class InternalLanguageHelper
    {
        /// <summary>
        /// Matches a key equal to or ending with "LanguageMeta", ignoring case, so "EnLanguageMeta"
        /// qualifies; the first match wins.
        /// </summary>
        internal static string GetMetaKey(ResourceDictionary dictionary)
        {
            return dictionary.Keys.Cast<string>().FirstOrDefault(p =>
                p.Equals("LanguageMeta", System.StringComparison.InvariantCultureIgnoreCase) ||
                p.EndsWith("LanguageMeta", System.StringComparison.CurrentCultureIgnoreCase));
        }

        internal static LanguageMeta GetLanguageMetaObjectFromLanguageResource(ResourceDictionary dictionary)
        {
            if (dictionary == null) return null;

            var key = GetMetaKey(dictionary);
            if (string.IsNullOrEmpty(key)) return null;

            // An entry of another type yields null.
            return dictionary[key] as LanguageMeta;
        }

        internal static ResourceDictionary LoadLanguageFilesAsResourceDictionary(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;

            var xaml = File.ReadAllText(path);
            // A root element other than ResourceDictionary yields null.
            return XamlReader.Parse(xaml) as ResourceDictionary;
        }
    }
}
