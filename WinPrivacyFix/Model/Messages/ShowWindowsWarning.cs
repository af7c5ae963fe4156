/*
 * Empty hub message; on receiving it, AbMessageBoxService shows the Windows warning dialog.
 */
using WinPrivacyFix.View;

namespace WinPrivacyFix.Model.Messages;

public sealed class ShowWindowsWarning
{
}
