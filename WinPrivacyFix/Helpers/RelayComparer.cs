using System;
using System.Collections;

namespace WinPrivacyFix.Helpers;

/// <summary>
/// Comparer that relays to a delegate, for sorting collection views.
/// </summary>
public sealed class RelayComparer<T> : IComparer
{
  private readonly Func<T, T, int> _compare;

  public RelayComparer(Func<T, T, int> compare)
  {
    _compare = compare;
  }

  public int Compare(object x, object y) => _compare((T)x, (T)y);
}
