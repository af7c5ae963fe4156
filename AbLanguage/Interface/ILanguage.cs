using System.Collections.Generic;
using System.Threading.Tasks;
using AbLanguage.Model;

namespace AbLanguage.Interface
{
    public delegate void LanguageChangedHandler(LanguageMeta newLanguage);

    public interface ILanguage
    {
        IEnumerable<LanguageMeta> Languages { get; }

        LanguageMeta SelectedLanguage { get; }

        event LanguageChangedHandler LanguageChanged;

        /// <summary>
        /// The text for the key in the selected language; throws for an unknown key.
        /// </summary>
        string GetTranslation(string key);

        /// <summary>
        /// Switches to the language and raises LanguageChanged; a failure faults the task.
        /// </summary>
        Task SetLanguage(LanguageMeta language);
    }
}
