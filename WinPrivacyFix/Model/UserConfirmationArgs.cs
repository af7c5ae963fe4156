/*
 * Describes how a yes/no prompt maps to a setting: which value each answer stands for, where the
 * answer is stored, and an optional "don't show again" flag. That flag lets AbMessageBoxService
 * skip the prompt and reuse the stored value. Settings are reached through Accessor objects, which
 * are either built from member lambdas or passed in directly. The bool subclass makes Yes store
 * true and No store false by default.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using WinPrivacyFix.Helpers;
using WinPrivacyFix.Model.Enums;

namespace WinPrivacyFix.Model;

public class UserConfirmationArgs<T> where T : struct
{
  public MessageBoxCancelOptions CancelOptions       { get; }
  public Accessor<T>             SettingAccessor     { get; }
  public Accessor<bool>          DontShowAgainAccessor { get; }
  public MessageBoxType          MessageBoxType        { get; }
  public string?                 CustomIconTemplateResKey { get; }
  public T                       ConfirmValue        { get; }
  public T                       DenyValue           { get; }

  /// <summary>
  /// Null lambdas become null accessors through FromExpression, and then the accessor constructor
  /// runs its checks.
  /// </summary>
  public UserConfirmationArgs(
    MessageBoxCancelOptions cancelOptions,
    Expression<Func<T>> settingProperty,
    Expression<Func<bool>> dontShowAgainProperty,
    T confirmValue = default,
    T denyValue = default,
    MessageBoxType type = MessageBoxType.Confirmation,
    string customIconTemplateResKey = null
  ) : this(
    cancelOptions,
    Accessor<T>.FromExpression(settingProperty),
    Accessor<bool>.FromExpression(dontShowAgainProperty),
    confirmValue,
    denyValue,
    type,
    customIconTemplateResKey
  )
  {
  }

  /// <exception cref="ArgumentException"><paramref name="confirmValue"/> equals <paramref name="denyValue"/>.</exception>
  /// <exception cref="ArgumentNullException"><paramref name="settingAccessor"/> is <see langword="null"/>.</exception>
  public UserConfirmationArgs(
    MessageBoxCancelOptions cancelOptions,
    Accessor<T> settingAccessor,
    Accessor<bool> dontShowAgainAccessor,
    T confirmValue = default,
    T denyValue = default,
    MessageBoxType type = MessageBoxType.Confirmation,
    string customIconTemplateResKey = null
  )
  {
    // When the prompt can be suppressed, the stored setting is the only record of the answer. So
    // the setting accessor must exist, and the two answer values must differ, or the stored value
    // could not tell the answers apart.
    if (dontShowAgainAccessor != null)
    {
      if (EqualityComparer<T>.Default.Equals(confirmValue, denyValue))
        throw new ArgumentException("confirmValue may not equal denyValue in a 'Do not show again' context!");
      if (settingAccessor == null)
        throw new ArgumentNullException(nameof(settingAccessor), "settingAccessor cannot be null when dontShowAgainAccessor is used!");
    }
    CancelOptions           = cancelOptions;
    SettingAccessor         = settingAccessor;
    DontShowAgainAccessor   = dontShowAgainAccessor;
    ConfirmValue            = confirmValue;
    DenyValue               = denyValue;
    MessageBoxType          = type;
    CustomIconTemplateResKey= customIconTemplateResKey;
  }
}

/// <summary>
/// Bool form where Yes stores true and No stores false, unless other values are given.
/// </summary>
public sealed class UserConfirmationArgs : UserConfirmationArgs<bool>
{
  public UserConfirmationArgs(
    MessageBoxCancelOptions cancelOptions,
    Expression<Func<bool>> settingProperty,
    Expression<Func<bool>> dontShowAgainProperty,
    bool confirmValue = true,
    bool denyValue = false,
    MessageBoxType type = MessageBoxType.Confirmation,
    string? customIconTemplateResKey = null
  ) : base(cancelOptions, settingProperty, dontShowAgainProperty, confirmValue, denyValue, type, customIconTemplateResKey)
  {
  }
  
  
  /// <summary>
  /// Every argument is optional, so new UserConfirmationArgs() gives a plain Yes/No prompt that
  /// stores nothing.
  /// </summary>
  public UserConfirmationArgs(
    MessageBoxCancelOptions cancelOptions = MessageBoxCancelOptions.None,
    Accessor<bool> settingAccessor = null,
    Accessor<bool> dontShowAgainAccessor = null,
    bool confirmValue = true,
    bool denyValue = false,
    MessageBoxType type = MessageBoxType.Confirmation,
    string? customIconTemplateResKey = null
  ) : base(cancelOptions, settingAccessor, dontShowAgainAccessor, confirmValue, denyValue, type, customIconTemplateResKey)
  {
  }
}
