using AbLanguage.Interface;

namespace WinPrivacyFix.Interfaces;

/// <summary>
/// Offers the language a service translates with.
/// </summary>
public interface ILanguageProvider
{
  ILanguage Language { get; }
}
