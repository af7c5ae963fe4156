/*
 * Loads translations from JSON files in the language folder, one per language, each named by its
 * code. The constructor turns every file into a LanguageMeta and loads one of them. GetTranslation
 * reads the loaded dictionary, and SetLanguage swaps the dictionary and notifies subscribers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using AbLanguage.Interface;
using AbLanguage.Model;
using AlbeLix.Helper;
using CytaLin.Commons.Interfaces;

namespace AbLanguage
{
    /// <summary>
    /// Reads one "&lt;code&gt;.json" file per language (key to text) from the language folder.
    /// </summary>
    public sealed class Language : ILanguage
    {
        private const string _fallbackLanguage = "en";
        private readonly ICytaLin _logger;
        private readonly string _folder = ApplicationPathHelper.GetLanguageFolderPath();
        private Dictionary<string, string> _translations;

        public IEnumerable<LanguageMeta> Languages { get; }

        public LanguageMeta SelectedLanguage { get; private set; }

        public event LanguageChangedHandler LanguageChanged;

        /// <summary>
        /// Selects the given language when it has a file, else the UI culture's language, else English.
        /// </summary>
        public Language(string language, ICytaLin logger)
        {
            _logger = logger;
            // Each file name must be a culture name that CultureInfo knows, or GetCultureInfo
            // throws and construction fails.
            Languages = Directory.GetFiles(_folder, "*.json")
                .Select(f => Path.GetFileNameWithoutExtension(f))
                .Select(code => new LanguageMeta(code, CultureInfo.GetCultureInfo(code).NativeName))
                .ToList();

            // Example: given "xx" with de.json and en.json present on a German UI, Find("xx") is
            // null and Find("de") matches. If nothing matches, Load receives null and throws on
            // its Code.
            Load(Find(language) ?? Find(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ?? Find(_fallbackLanguage));
        }

        public string GetTranslation(string key)
        {
            return _translations.TryGetValue(key, out var text)
                ? text
                : throw new KeyNotFoundException($"No translation for '{key}' in '{SelectedLanguage.Code}'.");
        }

        public Task SetLanguage(LanguageMeta language)
        {
            try
            {
                // If reading or parsing throws, the previous dictionary and SelectedLanguage stay,
                // because both are assigned only afterwards.
                Load(language);
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }

            // Raised only after a successful load. AbstractApplication's handler stores the new
            // code in the settings.
            LanguageChanged?.Invoke(language);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Matches case-insensitively, so "EN" finds en.json; returns null when no file has the
        /// code.
        /// </summary>
        private LanguageMeta Find(string code) =>
            Languages.FirstOrDefault(l => string.Equals(l.Code, code, StringComparison.OrdinalIgnoreCase));

        private void Load(LanguageMeta language)
        {
            var path = Path.Combine(_folder, language.Code + ".json");
            _translations = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
            SelectedLanguage = language;
            _logger?.Info($"Language '{language.Code}' loaded from {path}");
        }
    }
}
