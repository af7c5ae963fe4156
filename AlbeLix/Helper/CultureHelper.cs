using System.Globalization;
using System.Linq;

namespace AlbeLix.Helper;

/// <summary>
/// Helper class for cultures
/// </summary>
public class CultureHelper
{
	/// <summary>
	/// Checks wheather the the given culture is anvailabe on the machine
	/// </summary>
	/// <param name="cultureName">Name of the culture</param>
	/// <returns></returns>
	public static bool IsCultureExist(string cultureName)
	{
		if (string.IsNullOrEmpty(cultureName)) return false;

		// The match ignores case, so "EN-us" finds "en-US". All cultures are enumerated on every
		// call.
		return CultureInfo.GetCultures(CultureTypes.AllCultures)
			.Any(culture => string.Equals(culture.Name, cultureName, System.StringComparison.CurrentCultureIgnoreCase));
	}
}
