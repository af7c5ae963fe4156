using System;
using System.Diagnostics;

namespace AlbeLix.Helper;

public static class InternetHelper
{
	/// <summary>
	/// Opens the URL in the default browser; false when that fails.
	/// </summary>
	public static bool OpenUrl(string url)
	{
		try
		{
			Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
