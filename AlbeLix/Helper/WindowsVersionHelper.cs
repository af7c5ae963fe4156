/*
 * Maps values under the CurrentVersion registry key to a WindowsVersion, opening the key anew on
 * every property access.
 */
using System;
using Microsoft.Win32;

namespace AlbeLix.Helper;

/// <summary>
/// Reads the Windows version from the registry, where it is not shimmed for the calling program.
/// </summary>
public static class WindowsVersionHelper
{
	private const string _currentVersionKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

	public static WindowsVersion Version
	{
		get
		{
			using var key = Registry.LocalMachine.OpenSubKey(_currentVersionKey);
			// Windows 10 and 11 both report major version 10, so the build number tells them
			// apart: Windows 11 starts at the Win11_21H2 build.
			if (key?.GetValue("CurrentMajorVersionNumber") is int major && major == 10)
				return int.TryParse(key.GetValue("CurrentBuildNumber") as string, out var build) && build >= (int)Windows11Version.Win11_21H2
					? WindowsVersion.Win11
					: WindowsVersion.Win10;

			// Systems without CurrentMajorVersionNumber are told apart by the CurrentVersion text,
			// for example "6.1" for Windows 7.
			switch (key?.GetValue("CurrentVersion") as string)
			{
			case "6.3":
				return WindowsVersion.Win81;
			case "6.2":
				return WindowsVersion.Win8;
			case "6.1":
				return WindowsVersion.Win7;
			case "6.0":
				return WindowsVersion.WinVista;
			default:
				return WindowsVersion.UnknownVersion;
			}
		}
	}

	/// <summary>
	/// For example "Win11 Professional 23H2 (Build 22631)".
	/// </summary>
	public static string VersionString
	{
		get
		{
			using var key = Registry.LocalMachine.OpenSubKey(_currentVersionKey);
			// Missing registry values print as empty text inside the string.
			return $"{Version} {key?.GetValue("EditionID")} {key?.GetValue("DisplayVersion")} (Build {key?.GetValue("CurrentBuildNumber")})";
		}
	}

	public static bool Is64bit()
	{
		return Environment.Is64BitOperatingSystem;
	}
}
