/*
 * Shows confirmation and alert dialogs through an IMessageBoxDisplayer and turns their results
 * into typed answers. It writes the answer and the "don't show again" choice back through the
 * accessors it was given. A dialog whose "don't show again" flag is already set is skipped and
 * answered at once. The constructor also subscribes to ShowWindowsWarning hub messages, which show
 * the Windows warning view.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using AbLanguage.Interface;
using CytaLin.Commons.Interfaces;
using Easy.MessageHub;
using WinPrivacyFix.Helpers;
using WinPrivacyFix.Interfaces;
using WinPrivacyFix.Model;
using WinPrivacyFix.Model.Enums;
using WinPrivacyFix.Model.Messages;
using WinPrivacyFix.View.Dialogs;

namespace WinPrivacyFix.Services;

public sealed class AbMessageBoxService : IMessageBoxService, ILanguageProvider, ILogProvider
{
  private readonly ICytaLin _log;
  private readonly IMessageHub _messageHub;
  private readonly IMessageBoxDisplayer _msgBoxDisplayer;
  private readonly ILanguage _language;

  #region Explicit Properties
  ILanguage ILanguageProvider.Language => _language;

  ICytaLin ILogProvider.Log => _log;
  #endregion

  public AbMessageBoxService(ICytaLin log, IMessageHub messageHub, IMessageBoxDisplayer messageBoxDisplayer, ILanguage language)
  {
    _log = log;
    _messageHub = messageHub;
    _msgBoxDisplayer = messageBoxDisplayer;
    _language = language;
    SubscribeToMessages();
  }

  public async Task<T?> AskUserToConfirm<T>(MessageBoxTexts texts, UserConfirmationArgs<T> confirmationArgs) where T : struct
  {
    // UserConfirmationArgs requires a setting accessor whenever a don't-show-again accessor
    // exists, so the stored answer can be returned here without showing a dialog.
    if (confirmationArgs.DontShowAgainAccessor?.Get() == true)
      return confirmationArgs.SettingAccessor.Get(); // don't show message box if user does not want it and we have a suggestion

    var buttons = confirmationArgs.CancelOptions == MessageBoxCancelOptions.None
      ? MessageBoxButton.YesNo
      : MessageBoxButton.YesNoCancel;
    MessageBoxResult? suggestedResult = null;
    // The stored setting preselects a button: a value equal to ConfirmValue suggests Yes, and any
    // other value suggests No.
    if (confirmationArgs.SettingAccessor != null)
      suggestedResult = confirmationArgs.SettingAccessor.Get()!.Equals(confirmationArgs.ConfirmValue) ? MessageBoxResult.Yes : MessageBoxResult.No;

    // The checkbox appears only when a don't-show-again accessor exists. The last argument passes
    // whether the Close flag is set.
    var (msgResult, dontShowAgainValue) = await _msgBoxDisplayer.ShowMessageBox(texts, buttons, suggestedResult, confirmationArgs.MessageBoxType, confirmationArgs.CustomIconTemplateResKey,
      confirmationArgs.DontShowAgainAccessor != null, confirmationArgs.CancelOptions.HasFlag(MessageBoxCancelOptions.Close));

    T value;
    switch (msgResult)
    {
      case MessageBoxResult.OK:
      case MessageBoxResult.Yes:
        _log?.Info("User prompt confirmed.");
        value = confirmationArgs.ConfirmValue;
        break;
      case MessageBoxResult.No:
        _log?.Info("User prompt denied.");
        value = confirmationArgs.DenyValue;
        break;
      // Cancel, or any other result, returns null before anything is written, so neither the
      // setting nor the checkbox value changes.
      default:
        _log?.Info("User prompt cancelled.");
        return null;
    }

    if (msgResult != MessageBoxResult.Cancel)
    {
      confirmationArgs.SettingAccessor?.Set(value);
      confirmationArgs.DontShowAgainAccessor?.Set(dontShowAgainValue);
    }

    return value;
  }

  /// <summary>
  /// Returns true for OK or Yes and false for No. For any other result it returns true if
  /// ReturnTrue is set, and null otherwise. Example: with Cancel|ReturnTrue, pressing Cancel
  /// returns true.
  /// </summary>
  public async Task<bool?> ShowAlert(
    MessageBoxTexts texts,
    MessageBoxType type = MessageBoxType.Neutral,
    string customIconTemplateResKey = null,
    Accessor<bool> dontShowAgainAccessor = null,
    MessageBoxCancelOptions cancelOptions = MessageBoxCancelOptions.None
  )
  {
    // A suppressed alert counts as acknowledged.
    if (dontShowAgainAccessor?.Get() == true) return true; // don't show message box if user does not want it!

    var buttons = cancelOptions.HasFlag(MessageBoxCancelOptions.Cancel) ? MessageBoxButton.OKCancel : MessageBoxButton.OK;

    var (msgResult, dontShowAgainValue) = await _msgBoxDisplayer.ShowMessageBox(texts, buttons, null, type,
      customIconTemplateResKey,
      dontShowAgainAccessor != null,
      cancelOptions.HasFlag(MessageBoxCancelOptions.Close));

    if (msgResult != MessageBoxResult.Cancel)
      dontShowAgainAccessor?.Set(dontShowAgainValue);

    switch (msgResult)
    {
      case MessageBoxResult.OK:
      case MessageBoxResult.Yes:
        return true;
      case MessageBoxResult.No:
        return false;
      default:
        return cancelOptions.HasFlag(MessageBoxCancelOptions.ReturnTrue) ? true : null;
    }
  }

  /// <summary>
  /// The async lambda means the hub's publish call returns at the first await and does not wait for
  /// the dialog to close.
  /// </summary>
  private void SubscribeToMessages() =>
    _messageHub.Subscribe(async (ShowWindowsWarning _) => await ShowWindowsWarning());

  private async Task ShowWindowsWarning()
  {
    var winWarnView = new WindowsWarningView();
    await _msgBoxDisplayer.ShowCustomMessageBox(winWarnView);
  }
}
