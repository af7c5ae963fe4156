using System.Windows;
using System.Windows.Input;
using AlbeLix.Commands;

namespace WinPrivacyFix.Helpers;

public static class CommandHelper
{
  /// <summary>
  /// Shuts the application down.
  /// </summary>
  public static ICommand CloseApplication { get; } = new RelayCommand(_ => Application.Current.Shutdown());
}
