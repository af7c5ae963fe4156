/*
 * Looks up resources in the running WPF application's resource tree. FindResource throws when a
 * key is missing, while TryFindResource returns null.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using WinPrivacyFix.Interfaces;

namespace WinPrivacyFix.Services;

[ExcludeFromCodeCoverage]
public sealed class AppResourceProvider : IAppResourceProvider
{
  public object FindResource(string resourceKey)
  {
    return Application.Current.FindResource(resourceKey);
  }

  public object TryFindResource(string resourceKey)
  {
    return Application.Current.TryFindResource(resourceKey);
  }
}
