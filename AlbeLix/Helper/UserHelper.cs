using System;
using System.Linq;
using System.Management;

namespace AlbeLix.Helper;

public static class UserHelper
{
	/// <summary>
	/// The user signed in at the console, who may differ from the user this process runs as.
	/// </summary>
	public static string GetLoggedInUserName(bool withDomain)
	{
		using var searcher = new ManagementObjectSearcher("SELECT UserName FROM Win32_ComputerSystem");
		var userName = searcher.Get().Cast<ManagementBaseObject>().Select(o => o["UserName"] as string).FirstOrDefault() ?? "";
		return withDomain ? userName : userName.Substring(userName.LastIndexOf('\\') + 1);
	}

	/// <summary>
	/// The user this process runs as.
	/// </summary>
	public static string GetUserName(bool withDomain)
	{
		return withDomain ? $"{Environment.UserDomainName}\\{Environment.UserName}" : Environment.UserName;
	}
}
