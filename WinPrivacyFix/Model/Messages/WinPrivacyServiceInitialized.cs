/*
 * Empty hub message published once the service has filtered its action objects.
 */
namespace WinPrivacyFix.Model.Messages;

public sealed class WinPrivacyServiceInitialized
{
}
