// Stand-in for the maker's AbLanguage library (not served by any registry): translations from the
// language dictionaries in <app>\Assets\Languages\*.xaml, loaded by AbLanguage.Helper's InternalLanguageHelper.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using AbLanguage.Helper;
using AbLanguage.Interface;
using AbLanguage.Model;
using AbLog.Commons.Interfaces;
using AlbeLix.Helpers;

namespace AbLanguage
{
    public class Language : ILanguage
    {
        private readonly IAbLog _log;
        private readonly Dictionary<LanguageMeta, ResourceDictionary> _dictionaries = new Dictionary<LanguageMeta, ResourceDictionary>();
        private Dictionary<string, string> _translations = new Dictionary<string, string>();
        private ResourceDictionary _appliedDictionary;

        public event Action<LanguageMeta> LanguageChanged;

        public IEnumerable<LanguageMeta> Languages => _dictionaries.Keys;

        public LanguageMeta SelectedLanguage { get; private set; }

        public bool IsGermanSelected => SelectedLanguage.CultureInfo.TwoLetterISOLanguageName == "de";

        /// <summary>
        /// Selects the language named by its culture (e.g. "de-DE"); without one, or when no
        /// dictionary has it, the user's UI language, then English, then the first found.
        /// </summary>
        public Language(string language, IAbLog log, string appName)
        {
            _log = log;
            LoadDictionaries();

            var wanted = new[] { language, CultureInfo.CurrentUICulture.Name, CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, "en" };
            var selected = wanted.Where(w => !string.IsNullOrEmpty(w))
                .Select(Find)
                .FirstOrDefault(meta => meta != null) ?? Languages.FirstOrDefault();
            if (selected == null)
            {
                _log?.Warn($"No language dictionary found for {appName} in '{ApplicationPathHelper.GetLanguageFolderPath()}'.");
                selected = new LanguageMeta { Name = CultureInfo.CurrentUICulture.NativeName, Culture = CultureInfo.CurrentUICulture.Name };
            }

            Apply(selected);
        }

        /// <summary>
        /// The text for the key in the selected language, or the key itself when it has none.
        /// </summary>
        public string GetTranslation(string key)
        {
            return key != null && _translations.TryGetValue(key, out var text) ? text : key;
        }

        public Task SetLanguage(LanguageMeta language)
        {
            var selected = Find(language?.Culture);
            if (selected != null && selected != SelectedLanguage)
            {
                var dispatcher = Application.Current?.Dispatcher;
                if (dispatcher == null || dispatcher.CheckAccess()) Apply(selected);
                else dispatcher.Invoke(() => Apply(selected));
                LanguageChanged?.Invoke(selected);
            }

            return Task.CompletedTask;
        }

        private LanguageMeta Find(string culture)
        {
            return Languages.FirstOrDefault(m => string.Equals(m.Culture, culture, StringComparison.OrdinalIgnoreCase))
                ?? Languages.FirstOrDefault(m => string.Equals(m.CultureInfo.TwoLetterISOLanguageName, culture, StringComparison.OrdinalIgnoreCase));
        }

        private void LoadDictionaries()
        {
            var folder = ApplicationPathHelper.GetLanguageFolderPath();
            if (!Directory.Exists(folder)) return;

            foreach (var file in Directory.GetFiles(folder, "*.xaml"))
            {
                try
                {
                    var dictionary = InternalLanguageHelper.LoadLanguageFilesAsResourceDictionary(file);
                    var meta = InternalLanguageHelper.GetLanguageMetaObjectFromLanguageResource(dictionary);
                    if (meta != null) _dictionaries[meta] = dictionary;
                }
                catch (Exception exception)
                {
                    _log?.Error($"Could not load the language file '{file}'.", exception);
                }
            }
        }

        /// <summary>
        /// Copies the texts for lookups from any thread, and puts the dictionary in the application's
        /// resources, replacing the previous language, so XAML and resource lookups find the texts.
        /// </summary>
        private void Apply(LanguageMeta language)
        {
            SelectedLanguage = language;
            _dictionaries.TryGetValue(language, out var dictionary);
            _translations = dictionary == null
                ? new Dictionary<string, string>()
                : dictionary.Keys.OfType<string>().Where(k => dictionary[k] is string).ToDictionary(k => k, k => (string)dictionary[k]);

            var resources = Application.Current?.Resources;
            if (resources == null) return;
            if (_appliedDictionary != null) resources.MergedDictionaries.Remove(_appliedDictionary);
            _appliedDictionary = dictionary;
            if (dictionary != null) resources.MergedDictionaries.Add(dictionary);
        }
    }
}

namespace AbLanguage.Interface
{
    public interface ILanguage
    {
        event Action<LanguageMeta> LanguageChanged;

        IEnumerable<LanguageMeta> Languages { get; }

        LanguageMeta SelectedLanguage { get; }

        bool IsGermanSelected { get; }

        string GetTranslation(string key);

        Task SetLanguage(LanguageMeta language);
    }
}

namespace AbLanguage.Model
{
    /// <summary>
    /// Describes one language dictionary; each language file holds one under a key ending in
    /// "LanguageMeta", e.g. &lt;LanguageMeta x:Key="LanguageMeta" Name="Deutsch" Culture="de-DE"/&gt;.
    /// </summary>
    public class LanguageMeta
    {
        public string Name { get; set; }

        public string Culture { get; set; }

        public CultureInfo CultureInfo => CultureInfo.GetCultureInfo(Culture ?? string.Empty);

        public override string ToString() => Name;
    }
}
