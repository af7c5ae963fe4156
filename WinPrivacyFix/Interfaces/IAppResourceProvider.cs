namespace WinPrivacyFix.Interfaces;

/// <summary>
/// Looks up application resources; FindResource throws for a missing key, TryFindResource returns null.
/// </summary>
public interface IAppResourceProvider
{
  object FindResource(string resourceKey);

  object TryFindResource(string resourceKey);
}
