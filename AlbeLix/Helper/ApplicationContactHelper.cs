/*
 * Builds a support contact URL by filling the base format with the lowercased promo tag, the
 * lowercased dialog name and an encoded payload. The payload is a new SupportObject holding the
 * user email, the app id, an OS bucket from WindowsVersionHelper, a version kind from the app
 * purpose, and a few extras. It is serialized to JSON, encoded with StringHelper.Base64Encode,
 * then URL-escaped so it can sit in the last path segment.
 */
using System;
using System.Text.Json;
using AlbeLix.Models;

namespace AlbeLix.Helper;
public static class ApplicationContactHelper
{
	private static string BaseContactUrl = @"https://go.vendor.example/needhelp/{0}/{1}/{2}";

	public enum Dialog
	{
		AboutUs,
		Registration,
		Settings
	}

	public static string GetContactUrl(Dialog dialog, AppInformation appInfo, string? userEmail)
	{
		// Enum ToString gives the member name, so Dialog.AboutUs becomes "aboutus".
		string formName = dialog.ToString().ToLower();
		string parameters = GetContactUrlParameters(appInfo, userEmail);

		// Placeholder order is promo tag, form name, payload; a null PromoTag makes ToLower throw.
		return string.Format(BaseContactUrl, appInfo.PromoTag.ToLower(), formName, parameters);
	}

	private static string GetContactUrlParameters(AppInformation appInformation, string? userEmail)
	{
		var supportObject = new SupportObject();
		supportObject.Email = userEmail;
		supportObject.Product = appInformation.AppId;

		// windows
		switch (WindowsVersionHelper.Version)
		{
		case WindowsVersion.Win10:
			supportObject.Os = OsEnum.windows10;
			break;

		// Win81 and Win8 both map to windows8.
		case WindowsVersion.Win81:
			supportObject.Os = OsEnum.windows8;
			break;

		case WindowsVersion.Win8:
			supportObject.Os = OsEnum.windows8;
			break;

		case WindowsVersion.Win7:
			supportObject.Os = OsEnum.windows7;
			break;

		default: // any vista versions are being reported as vista
			supportObject.Os = OsEnum.windowsvista;
			break;
		}

		// purpose
		if (appInformation.Purpose == Purpose.Website)
		{
			// For a website build, TipScreen on reports freeversion and off reports testversion; a
			// purpose matching none of the four branches leaves Version untouched.
			if (appInformation.Features.TipScreen)
			{
				supportObject.Version = VersionEnum.freeversion;
			}
			else
			{
				supportObject.Version = VersionEnum.testversion;
			}
		}
		else if (appInformation.Purpose == Purpose.Free)
		{
			supportObject.Version = VersionEnum.freeversion;
		}
		else if (appInformation.Purpose == Purpose.Promotion)
		{
			supportObject.Version = VersionEnum.promoversion;
		}
		else if (appInformation.Purpose == Purpose.Shop)
		{
			supportObject.Version = VersionEnum.fullversion;
		}

		// extras
		supportObject.Extras.Add("AppName", appInformation.AppName);
		supportObject.Extras.Add("PromoTag", appInformation.PromoTag);
		supportObject.Extras.Add("WindowsVersion", WindowsVersionHelper.VersionString);
		supportObject.Extras.Add("is64bit", WindowsVersionHelper.Is64bit().ToString());

		// Order matters: JSON first, then encoding, then EscapeDataString, which percent-encodes
		// characters such as '/', '+' and '=' that would otherwise split or alter the path
		// segment.
		string content = JsonSerializer.Serialize(supportObject);
		content = StringHelper.Base64Encode(content);
		return Uri.EscapeDataString(content);
	}
}
