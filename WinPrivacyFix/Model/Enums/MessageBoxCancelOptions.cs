using System;

namespace WinPrivacyFix.Model.Enums;

/// <summary>
/// How a message box can be cancelled: with a Cancel button, with a close button, and whether a
/// cancelled alert still answers true.
/// </summary>
[Flags]
public enum MessageBoxCancelOptions
{
  None = 0,
  Cancel = 1,
  Close = 2,
  ReturnTrue = 4
}
