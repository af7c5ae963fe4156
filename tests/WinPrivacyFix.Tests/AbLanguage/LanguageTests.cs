/*
 * Exercises the translation loader: which language it selects at construction, key lookup,
 * switching language at run time, and whether every language file on disk has the keys and format
 * placeholders the app asks for. The selection depends on the constructor argument and on the
 * current UI culture, so a helper changes the culture only around construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using AbLanguage.Model;
using AlbeLix.Helper;
using WinPrivacyFixLibrary;
using Xunit;
using Translations = AbLanguage.Language;

namespace WinPrivacyFix.Tests.AbLanguage;

public class LanguageTests
{
    /// <summary>
    /// Restores the previous UI culture in finally, so a throwing constructor cannot leave the
    /// changed culture in place for later tests. The selection is already made when the constructor
    /// returns, so restoring the culture does not change the result being asserted.
    /// </summary>
    private static Translations WithUICulture(string culture, string language)
    {
        var previous = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try
        {
            return new Translations(language, null);
        }
        finally
        {
            CultureInfo.CurrentUICulture = previous;
        }
    }

    [Fact]
    public void The_given_language_wins_then_the_UI_culture_then_English()
    {
        Assert.Equal(new[] { "de", "en" }, new Translations("en", null).Languages.Select(l => l.Code).OrderBy(c => c));
        Assert.Equal("de", WithUICulture("fr-FR", "de").SelectedLanguage.Code);
        // An unknown code falls back to the UI culture: de-AT selects German by its language part.
        // For fr-FR with no code given, no file matches, so English is chosen last.
        Assert.Equal("de", WithUICulture("de-AT", "xx").SelectedLanguage.Code);
        Assert.Equal("en", WithUICulture("fr-FR", null).SelectedLanguage.Code);
    }

    [Fact]
    public void An_unknown_key_throws()
    {
        Assert.Throws<KeyNotFoundException>(() => new Translations("en", null).GetTranslation("No.Such.Key"));
    }

    [Fact]
    public void SetLanguage_switches_the_texts_and_tells_the_listeners()
    {
        var language = new Translations("en", null);
        LanguageMeta changedTo = null;
        language.LanguageChanged += meta => changedTo = meta;
        var german = language.Languages.Single(l => l.Code == "de");

        // The returned task has already completed when SetLanguage returns. An unknown language
        // gives a faulted task rather than a thrown exception.
        var task = language.SetLanguage(german);

        Assert.True(task.IsCompletedSuccessfully);
        Assert.Same(german, changedTo);
        Assert.Same(german, language.SelectedLanguage);
        Assert.Equal("Ja", language.GetTranslation("AbGui.Yes"));
        Assert.True(language.SetLanguage(new LanguageMeta("xx", "none")).IsFaulted);
    }

    [Fact]
    public void Every_language_file_holds_every_key_the_code_asks_for()
    {
        // The required keys are a name and a description for each feature enum member, the dialog
        // buttons, the test message box texts, four tip screen entries and a few single keys.
        var keys = Enum.GetNames<WPAntiSpy.Feature>()
            .SelectMany(f => new[] { $"WinPrivacyFix.Feature.{f}", $"WinPrivacyFix.Feature.{f}.Desc" })
            .Concat(new[] { "Yes", "No", "Cancel", "Ok" }.Select(b => "AbGui." + b))
            .Concat(new[] { "Title", "Message", "Yes.Caption", "No.Caption", "Cancel.Caption", "Ok.Caption", "DontShowAgain.Caption", "DontShowAgain.ToolTip" }
                .Select(s => "WinPrivacyFix.MessageBox.Test." + s))
            .Concat(Enumerable.Range(1, 4).SelectMany(i => new[] { $"WinPrivacyFix.TipScreen.Feature{i}Key", $"WinPrivacyFix.TipScreen.Feature{i}DescriptionKey" }))
            .Concat(new[]
            {
                "WinPrivacyFix.Feature.APP.Desc", "WinPrivacyFix.MessageBox.DontShowAgain.Caption", "WinPrivacyFix.MessageBox.DontShowAgain.ToolTip",
                "WindowsPrivacy.PercentDescription1", "WindowsPrivacy.PercentDescription2", "WindowsPrivacy.PercentDescription3"
            }).ToList();
        // These texts are used as format strings, so each one must contain a {0} placeholder.
        var formats = new[]
        {
            "WinPrivacyFix.CannotRun.Description", "WinPrivacyFix.CannotRun.Title",
            "WinPrivacyFix.MainView.PrivacyLevel.SubTitle", "WinPrivacyFix.Settings.Category.About.Title"
        };

        foreach (var file in Directory.GetFiles(ApplicationPathHelper.GetLanguageFolderPath(), "*.json"))
        {
            var texts = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
            Assert.All(keys, key => Assert.True(texts.ContainsKey(key), $"{key} missing in {file}"));
            Assert.All(formats, key => Assert.Contains("{0}", texts[key]));
        }
    }
}
