using System;
using System.Collections;
using System.Threading;

namespace AlbeLix.Helper;
/// <summary>
/// DateTime provider context.
/// </summary>
public sealed class DateTimeProviderContext : IDisposable
{
	/// <summary>
	/// A stack per thread lets nested contexts override outer ones and keeps tests on other threads
	/// on their own clock.
	/// </summary>
	private static readonly ThreadLocal<Stack> _threadScopeStack = new ThreadLocal<Stack>(() => new Stack());
	private bool _disposedValue;


	/// <summary>
	/// Gets the current time in UTC.
	/// </summary>
	public DateTime UtcNow { get; private set; }

	/// <summary>
	/// Gets the current DateTimeProvider context.
	/// </summary>
	public static DateTimeProviderContext? Current => _threadScopeStack.Value.Count == 0 ? null : _threadScopeStack.Value.Peek() as DateTimeProviderContext;

	/// <summary>
	/// Constructor.
	/// </summary>
	public DateTimeProviderContext() : this(DateTime.UtcNow)
	{ }

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="utcNow"></param>
	public DateTimeProviderContext(DateTime utcNow)
	{
		UtcNow = utcNow;
		// A context becomes current as soon as it is built and stays current until disposed, so
		// wrap it in a using block.
		_threadScopeStack.Value.Push(this);
	}

	/// <summary>
	/// Pass time. Call this to simulate processing time with a fast test.
	/// </summary>
	/// <param name="timeSpan"></param>
	public void PassTime(TimeSpan timeSpan)
	{
		// The clock only moves through this call and never advances by itself.
		UtcNow = UtcNow.Add(timeSpan);
	}

	/// <summary>
	/// Dispose.
	/// </summary>
	public void Dispose()
	{
		if (!_disposedValue)
		{
			// Pop takes the top entry, so contexts must be disposed in reverse creation order.
			// _disposedValue stops a second Dispose from popping again.
			_threadScopeStack.Value.Pop();
			_disposedValue = true;
		}
		GC.SuppressFinalize(this);
	}
}
