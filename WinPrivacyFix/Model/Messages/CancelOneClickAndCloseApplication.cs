/*
 * Empty hub message: cancel a running one-click run, otherwise close the application.
 */
namespace WinPrivacyFix.Model.Messages;

public class CancelOneClickAndCloseApplication
{
}
