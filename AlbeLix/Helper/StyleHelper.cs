/*
 * Checks that a value is a Style whose TargetType is the given type or derives from it.
 */
using System;
using System.Windows;

namespace AlbeLix.Helper;

public static class StyleHelper
{
	public static void ValidateStyleTargetType(object value, Type targetType, bool isRequired = false)
	{
		if (!IsValidStyleTargetType(value, targetType, isRequired))
		{
			throw new ArgumentException($"Style's TargetType must be {targetType.Name}.");
		}
	}

	public static bool IsValidStyleTargetType(object value, Type targetType, bool isRequired = false)
	{
		if (value == null)
		{
			// Null passes unless isRequired is true; a non-null value that is not a Style fails.
			return !isRequired;
		}
		return value is Style style && targetType.IsAssignableFrom(style.TargetType);
	}
}
