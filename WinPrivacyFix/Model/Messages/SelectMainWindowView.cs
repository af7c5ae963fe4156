/*
 * Message asking the main window to switch to the given view.
 */
using WinPrivacyFix.Model.Enums;

namespace WinPrivacyFix.Model.Messages;

public sealed class SelectMainWindowView
{
  public MainWindowView View { get; }

  public SelectMainWindowView(MainWindowView view)
  {
    this.View = view;
  }
}
