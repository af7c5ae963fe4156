using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WinPrivacyFix.Interfaces;
using WinPrivacyFix.Model;
using WinPrivacyFix.Model.Enums;

namespace WinPrivacyFix.Helpers;

/// <summary>
/// Message boxes whose texts come from translation resources: a base key such as ".Test" gives
/// "WinPrivacyFix.MessageBox.Test.Title", ".Message" and the caption keys.
/// </summary>
public static class MessageBoxServiceExtensions
{
  /// <summary>
  /// Asks Yes/No; with the two properties, the answer and the don't-show-again choice are stored in
  /// them.
  /// </summary>
  public static Task<bool?> AskUserToConfirmFromResource(
    this IMessageBoxService service,
    string baseResourceKey,
    MessageBoxCancelOptions cancelOptions,
    Expression<Func<bool>> settingProperty,
    Expression<Func<bool>> dontShowAgainProperty,
    MessageBoxType type,
    string customIconTemplateResKey,
    params object[] args)
  {
    return service.AskUserToConfirm(
      TextsFromResource(service, baseResourceKey, args),
      new UserConfirmationArgs(cancelOptions, settingProperty, dontShowAgainProperty, type: type, customIconTemplateResKey: customIconTemplateResKey));
  }

  public static Task<bool?> ShowAlertFromResource(
    this IMessageBoxService service,
    string baseResourceKey,
    MessageBoxType type,
    string customIconTemplateResKey,
    Expression<Func<bool>> dontShowAgainProperty,
    MessageBoxCancelOptions cancelOptions,
    params object[] args)
  {
    return service.ShowAlert(TextsFromResource(service, baseResourceKey, args), type, customIconTemplateResKey,
      Accessor<bool>.FromExpression(dontShowAgainProperty), cancelOptions);
  }

  /// <summary>
  /// An alert with the given texts and the shared button captions.
  /// </summary>
  public static Task<bool?> ShowAlert(this IMessageBoxService service, string title, string message)
  {
    return service.ShowAlert(new MessageBoxTexts(title, message, language: (service as ILanguageProvider)?.Language));
  }

  private static MessageBoxTexts TextsFromResource(IMessageBoxService service, string baseResourceKey, object[] args) =>
    MessageBoxTexts.FromBaseResource(baseResourceKey, (service as ILanguageProvider)?.Language, args: args);
}
