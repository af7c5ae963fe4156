/*
 * Holds the strings for one message box: the title, the message, four button captions, and the
 * caption and tooltip of the "don't show again" checkbox. Texts come straight through the
 * constructor, or from translation keys through FromResources. FromBaseResource builds every key
 * from one base key by adding fixed suffixes. Keys are resolved through ILanguage in
 * GetFormattedTextFromResource, and the constructor fills any caption that is still null from
 * generic translations.
 */
#nullable enable
using AbLanguage.Interface;

namespace WinPrivacyFix.Model;

public sealed class MessageBoxTexts
{
  /// <summary>
  /// Added in front of any key that starts with a dot, so ".Reset.Title" becomes
  /// "WinPrivacyFix.MessageBox.Reset.Title".
  /// </summary>
  private const string _defaultResourcePrefix                 = "WinPrivacyFix.MessageBox";
  private const string _defaultTitleResourceSuffix            = ".Title";
  private const string _defaultMessageResourceSuffix          = ".Message";
  private const string _defaultYesResourceSuffix              = ".Yes.Caption";
  private const string _defaultNoResourceSuffix               = ".No.Caption";
  private const string _defaultCancelResourceSuffix           = ".Cancel.Caption";
  private const string _defaultOkResourceSuffix               = ".Ok.Caption";
  private const string _defaultDSACaptionResourceSuffix       = ".DontShowAgain.Caption";
  private const string _defaultDSAToolTipResourceSuffix       = ".DontShowAgain.ToolTip";
  public  string       Title                { get; }
  public  string       Message              { get; }
  public  string       YesCaption           { get; }
  public  string       NoCaption            { get; }
  public  string       CancelCaption        { get; }
  public  string       OkCaption            { get; }
  public  string       DontShowAgainCaption { get; }
  public  string       DontShowAgainToolTip { get; }

  public MessageBoxTexts(
    string    title,
    string    message,
    string?   yesCaption           = null,
    string?   noCaption            = null,
    string?   cancelCaption        = null,
    string?   okCaption            = null,
    string?   dontShowAgainCaption = null,
    string?   dontShowAgainToolTip = null,
    ILanguage language             = null)
  {
    Title                = title;
    Message              = message;
    // A null caption falls back to a shared translation, and this includes a caption whose key had
    // no translation. With no language, the caption stays null.
    YesCaption           = yesCaption ?? language?.GetTranslation("AbGui.Yes");
    NoCaption            = noCaption ?? language?.GetTranslation("AbGui.No");
    CancelCaption        = cancelCaption ?? language?.GetTranslation("AbGui.Cancel");
    OkCaption            = okCaption ?? language?.GetTranslation("AbGui.Ok");
    DontShowAgainCaption = dontShowAgainCaption ?? language?.GetTranslation("WinPrivacyFix.MessageBox.DontShowAgain.Caption");
    DontShowAgainToolTip = dontShowAgainToolTip ?? language?.GetTranslation("WinPrivacyFix.MessageBox.DontShowAgain.ToolTip");
  }

  /// <summary>
  /// Only the title and the message are formatted with args. Caption keys are resolved with no
  /// arguments. The language must be non-null whenever any key is non-null.
  /// </summary>
  public static MessageBoxTexts FromResources(
    string    titleResourceKey,
    string    messageResourceKey,
    ILanguage language,
    string?   yesCaptionKey        = null,
    string?   noCaptionKey         = null,
    string?   cancelCaptionKey     = null,
    string?   okCaptionKey         = null,
    string?   dontShowAgainCaption = null,
    string?   dontShowAgainToolTip = null,
    params object[] args)
  {
    return new MessageBoxTexts(
      GetFormattedTextFromResource(language, titleResourceKey, args),
      GetFormattedTextFromResource(language, messageResourceKey, args),
      GetFormattedTextFromResource(language, yesCaptionKey),
      GetFormattedTextFromResource(language, noCaptionKey),
      GetFormattedTextFromResource(language, cancelCaptionKey),
      GetFormattedTextFromResource(language, okCaptionKey),
      GetFormattedTextFromResource(language, dontShowAgainCaption),
      GetFormattedTextFromResource(language, dontShowAgainToolTip),
      language);
  }

  public static MessageBoxTexts FromBaseResource(
    string    baseResourceKey,
    ILanguage language,
    string?   yesCaptionKey        = null,
    string?   noCaptionKey         = null,
    string?   cancelCaptionKey     = null,
    string?   okCaptionKey         = null,
    string?   dontShowAgainCaption = null,
    string?   dontShowAgainToolTip = null,
    params object[] args)
  {
    // Example: the base "Reset" gives the keys "Reset.Title", "Reset.Message", "Reset.Yes.Caption"
    // and so on. A derived caption key with no translation comes back null, and the constructor
    // then uses the generic "AbGui.Yes" style caption instead.
    return FromResources(
      baseResourceKey + _defaultTitleResourceSuffix,
      baseResourceKey + _defaultMessageResourceSuffix,
      language,
      yesCaptionKey        ?? baseResourceKey + _defaultYesResourceSuffix,
      noCaptionKey         ?? baseResourceKey + _defaultNoResourceSuffix,
      cancelCaptionKey     ?? baseResourceKey + _defaultCancelResourceSuffix,
      okCaptionKey         ?? baseResourceKey + _defaultOkResourceSuffix,
      dontShowAgainCaption ?? baseResourceKey + _defaultDSACaptionResourceSuffix,
      dontShowAgainToolTip ?? baseResourceKey + _defaultDSAToolTipResourceSuffix,
      args);
  }

  public static string? GetFormattedTextFromResource(ILanguage language, string? resKey, params object[] args)
  {
    // A null key means the caller gave no text, and returning null lets the constructor's fallback
    // apply. The language check comes after this one, so a null language is accepted when every
    // key is null.
    if (resKey == null)
      return null;
    if (language == null)
      throw new System.ArgumentNullException(nameof(language));
    if (resKey.StartsWith("."))
      resKey = _defaultResourcePrefix + resKey;
    var res = language.GetTranslation(resKey);
    // A missing or empty translation gives null, not an empty string, so the caption fallback can
    // still apply.
    if (string.IsNullOrEmpty(res))
      return null;
    // Placeholders such as {0} are filled from args in order.
    return string.Format(res, args);
  }
}
