using System;
using System.Reflection;
using System.IO;
using Microsoft.Win32;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;
using System.Security.Cryptography;

namespace AlbeLix.Helper;
/// <summary>
/// Resolves program, install and per-user data folders. The LocalAppData getters create any missing
/// folder on every call, so asking for a path also writes to disk.
/// </summary>
public static class ApplicationPathHelper
{
	private const string _registryEntryUninstall = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";

	public static string GetApplicationPath()
	{
		Assembly entryAssembly = Assembly.GetEntryAssembly();
		// The entry assembly can be null, for example when managed code is hosted from unmanaged
		// code, so the AppDomain base directory is used instead.
		if (entryAssembly == null)
		{
			return AppDomain.CurrentDomain.BaseDirectory;
		}
		return Path.GetDirectoryName(entryAssembly.Location);
	}

	/// <summary>
	/// gets the path for the json settings file
	/// </summary>
	/// <returns></returns>
	public static string GetApplicationJsonSettingsPath(string? companyName, string? appName)
	{
		return Path.Combine(GetApplicationLocalAppDataPath(companyName, appName), "Settings.json");
	}

	/// <summary>
	/// gets the path for the json settings file
	/// </summary>
	/// <returns></returns>
	public static string GetApplicationJsonSettingsPath(AppInformation appInformation)
	{
		// A null appInformation passes two nulls on, so the string overload's own check decides
		// what is thrown.
		return GetApplicationJsonSettingsPath(appInformation?.CompanyName, appInformation?.AppName);
	}

	/// <summary>
	/// gets the local app data path
	/// </summary>
	/// <returns></returns>
	public static string GetApplicationLocalAppDataPath(AppInformation appInformation)
	{
		if (appInformation == null)
		{
			throw new ArgumentNullException("appInformation");
		}
		if (string.IsNullOrWhiteSpace(appInformation.CompanyName))
		{
			throw new NullReferenceException("CompanyName not set in Appinformation");
		}
		if (string.IsNullOrWhiteSpace(appInformation.AppName))
		{
			throw new NullReferenceException("AppName not set in AppInformation");
		}
		// Layout is LocalAppData\CompanyName\AppName, with the company folder created before the
		// app folder.
		string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appInformation.CompanyName);
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		path = Path.Combine(path, appInformation.AppName);
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		return path;
	}

	/// <summary>
	/// gets the company path for local app data
	/// </summary>
	/// <returns></returns>
	public static string GetCompanyLocalAppDataPath(string? companyName)
	{
		if (string.IsNullOrWhiteSpace(companyName))
		{
			throw new NullReferenceException("companyName is null or whitespace");
		}
		string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), companyName);
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		return path;
	}

	/// <summary>
	/// gets the path for the application path in Local App Data
	/// </summary>
	/// <returns></returns>
	public static string GetApplicationLocalAppDataPath(string? companyName, string? appName)
	{
		if (string.IsNullOrWhiteSpace(companyName))
		{
			throw new NullReferenceException("companyName is null or whitespace");
		}
		if (string.IsNullOrWhiteSpace(appName))
		{
			throw new NullReferenceException("appName is null or whitespace");
		}
		// GetCompanyLocalAppDataPath already creates the company level, so both levels exist on
		// return. Company "C" and app "A" give "<LocalAppData>\C\A".
		string path = Path.Combine(GetCompanyLocalAppDataPath(companyName), appName);
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		return path;
	}

	/// <summary>
	/// gets the path for the language folder, which should be located at (apppath)assets\languages
	/// </summary>
	/// <returns></returns>
	public static string GetLanguageFolderPath()
	{
		string path = Path.Combine(GetApplicationPath(), "Assets");
		if (!string.IsNullOrEmpty(path))
		{
			path = Path.Combine(path, "Languages");
		}
		return path;
	}

	public static string GetTranslatorPath()
	{
		return Path.Combine(GetApplicationPath(), "WellaNia.exe");
	}

	/// <summary>
	/// gets the path for nordaza.exe- this is included in all products and should not require
	///  any additional installation
	/// </summary>
	/// <returns></returns>
	public static string? GetNordaZaPath(AppInformation appInfo, bool includeFileName = true, ICytaLin? log = null)
	{
		// get the install folder
		string? applicationPath = GetInstallFolderPath(appInfo, log);
		// Null means no install folder was found in the registry, so callers must handle null
		// rather than a path.
		if (string.IsNullOrEmpty(applicationPath))
		{
			return null;
		}

		// if we're supposed to include the file name
		if (includeFileName)
		{
			string filename = "NordaZa.exe";
			return Path.Combine(applicationPath, filename);
		}
		else
		{
			return applicationPath;
		}
	}

	/// <summary>
	/// gets the install folder - the registry keys' location will vary depending whether user selected 'all users' or just self
	/// </summary>
	/// <returns></returns>
	public static string? GetInstallFolderPath(AppInformation appInfo, ICytaLin? log = null)
	{
		if (appInfo == null)
		{
			throw new ArgumentNullException("appInfo");
		}

		// The literal placeholder counts as unset, so an unconfigured AppInformation fails before
		// any registry lookup.
		if (string.IsNullOrEmpty(appInfo.SetupAppId) || appInfo.SetupAppId.Equals("SetupAppIdPlaceholder"))
		{
			throw new ArgumentException("SetupAppIdPlaceholder in AppInformation is not set");
		}

		// Get all users Registry32-Key, else the current user's
		var key = GetProgramKey(log, RegistryView.Registry32, appInfo.SetupAppId + "_is1");
		if (key == null)
		{
			key = GetProgramKey(log, RegistryView.Registry32, appInfo.SetupAppId);
		}

		if (key != null)
		{
			string? path = key.GetValue("InstallLocation")?.ToString();
			key.Dispose();
			// Directory.Exists is false for null, so a key without InstallLocation falls through
			// to the next view.
			if (Directory.Exists(path))
			{
				return path;
			}
		}

		// Get all users Registry64-Key
		if (WindowsVersionHelper.Is64bit())
		{
			key = GetProgramKey(log, RegistryView.Registry64, appInfo.SetupAppId + "_is1");
			if (key == null)
			{
				key = GetProgramKey(log, RegistryView.Registry64, appInfo.SetupAppId);
			}

			if (key != null)
			{
				string? path = key.GetValue("InstallLocation")?.ToString();
				key.Dispose();
				if (Directory.Exists(path))
				{
					return path;
				}
			}
		}

		return null;
	}

	private static RegistryKey? GetProgramKey(ICytaLin? log, RegistryView view, string id, bool write = false, RegistryHive hive = RegistryHive.LocalMachine)
	{
		try
		{
			using RegistryKey key = RegistryKey.OpenBaseKey(hive, view);
			// A missing uninstall key or program key yields null. Exceptions such as access denied
			// are logged and also yield null.
			using RegistryKey subKey = key.OpenSubKey(_registryEntryUninstall, write);
			RegistryKey? programKey = subKey?.OpenSubKey(id, write);
			// An install for the current user only keeps its uninstall key in that user's hive.
			return programKey ?? (hive == RegistryHive.LocalMachine ? GetProgramKey(log, view, id, write, RegistryHive.CurrentUser) : null);
		}
		catch (Exception ex)
		{
			log?.Error("Error while getting registry key", ex);
			return null;
		}
	}
}
