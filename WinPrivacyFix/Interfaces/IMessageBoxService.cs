using System.Threading.Tasks;
using WinPrivacyFix.Helpers;
using WinPrivacyFix.Model;
using WinPrivacyFix.Model.Enums;

namespace WinPrivacyFix.Interfaces;

/// <summary>
/// Asks the user through message boxes; the *FromResource forms are in MessageBoxServiceExtensions.
/// </summary>
public interface IMessageBoxService
{
  Task<T?> AskUserToConfirm<T>(MessageBoxTexts texts, UserConfirmationArgs<T> confirmationArgs) where T : struct;

  Task<bool?> ShowAlert(
    MessageBoxTexts texts,
    MessageBoxType type = MessageBoxType.Neutral,
    string customIconTemplateResKey = null,
    Accessor<bool> dontShowAgainAccessor = null,
    MessageBoxCancelOptions cancelOptions = MessageBoxCancelOptions.None);
}
