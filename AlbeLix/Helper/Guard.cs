/*
 * Argument checks that throw ArgumentNullException carrying the given parameter name when a value
 * fails; the numeric range checks throw that same exception type.
 */
using AlbeLix.Models;
using System;
using System.Runtime.CompilerServices;

namespace AlbeLix.Helper;

public static class Guard
{
	public static void ThrowIfNull(object objectToCheck, string? parameterName)
	{
		if (objectToCheck == null)
		{
			throw new ArgumentNullException(parameterName);
		}
	}

	public static void ThrowIfNullOrWhitespace(string objectToCheck, string? parameterName)
	{
		if (string.IsNullOrWhiteSpace(objectToCheck))
		{
			throw new ArgumentNullException(parameterName);
		}
	}

	/// <summary>
	/// Zero and negatives fail; 1 is the smallest passing value.
	/// </summary>
	public static void ThrowIfNullorLess(int objectToCheck, string? parameterName)
	{
		if (!(objectToCheck > 0))
		{
			throw new ArgumentNullException(parameterName);
		}
	}

	/// <summary>
	/// Only negatives fail, so 0 passes.
	/// </summary>
	public static void ThrowIfLessThanNull(int objectToCheck, string? parameterName)
	{
		if (objectToCheck < 0)
		{
			throw new ArgumentNullException(parameterName);
		}
	}

	/// <summary>
	/// Both bounds are inclusive: with min 1 and max 10, both 1 and 10 pass while 0 and 11 throw.
	/// </summary>
	public static void ThrowIfOutOfBounds(int objectToCheck, int minValue, int maxValue, string? parameterName)
	{
		if (objectToCheck > maxValue || objectToCheck < minValue)
		{
			throw new ArgumentNullException(parameterName);
		}
	}

	/// <summary>
	/// validates basic AppInformation has been set correctly
	/// </summary>
	/// <param name="appInformation"></param>
	public static void ValidateAppInformation(AppInformation appInformation)
	{
		Guard.ThrowIfNull(appInformation, nameof(appInformation));
		// Runs after the check above, so reading Features cannot hit a null appInformation.
		Guard.ThrowIfNull(appInformation.Features, nameof(appInformation.Features));
	}
}
