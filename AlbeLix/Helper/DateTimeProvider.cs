/*
 * Supplies the current time from the innermost DateTimeProviderContext on this thread, or from the
 * system clock when none exists.
 */
using System;

namespace AlbeLix.Helper;

public static class DateTimeProvider
{
	public static DateTime UtcNow => DateTimeProviderContext.Current == null ? System.DateTime.UtcNow : DateTimeProviderContext.Current.UtcNow;
	public static DateTime Now => UtcNow.ToLocalTime();
	public static DateTime Today => Now.Date;
	public static DateTime UtcToday => UtcNow.Date;
}
