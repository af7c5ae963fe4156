/*
 * Declares the display side, which shows a message box from prepared texts or hosts a given user
 * control as a dialog.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WinPrivacyFix.Model;
using WinPrivacyFix.Model.Enums;

namespace WinPrivacyFix.Interfaces;

/// <summary>
/// Shows message boxes and custom dialogs.
/// </summary>
public interface IMessageBoxDisplayer
{
  /// <summary>
  /// The tuple pairs the button result with whether the don't-show-again choice was ticked.
  /// </summary>
  Task<(MessageBoxResult messageBoxResult, bool dontShowAgain)> ShowMessageBox(
    MessageBoxTexts texts,
    MessageBoxButton buttons,
    MessageBoxResult? defaultResult,
    MessageBoxType type,
    string customIconTemplateResKey,
    bool displayDontShowAgain = false,
    bool displayCloseButton = false);

  Task ShowCustomMessageBox(UserControl userControl);
}
