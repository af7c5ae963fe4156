/*
 * Builds the custom user agent header value by joining app name, version and promo tag with
 * slashes.
 */
using AlbeLix.Models;
using RestSharp;

namespace AlbeLix.Helper; 
public class UserAgentHelper
{
	public const string XUserAgentHeader = "x-abs-useragent";

	public static string CreateUserAgentHeaderValue(AppInformation appInformation)
	{
		return CreateUserAgentHeaderValue(appInformation.AppName, appInformation.VersionString, appInformation.PromoTag);
	}

	/// <summary>
	/// For example "App", "1.2" and "x" give "App/1.2/x".
	/// </summary>
	public static string CreateUserAgentHeaderValue(string appName, string version, string promoTag)
	{
		return appName + "/" + version + "/" + promoTag;
	}
}
