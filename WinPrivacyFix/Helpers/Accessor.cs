/*
 * Wraps a member lambda such as () => settings.IsFirstStart in a compiled getter and setter, so
 * other code can read and write that field or property later through one stored object.
 */
using System;
using System.Linq.Expressions;

namespace WinPrivacyFix.Helpers;

public sealed class Accessor<T>
{
  private readonly Func<T> _getter;
  private readonly Action<T> _setter;

  public Accessor(Expression<Func<T>> expression)
  {
    if (!(expression.Body is MemberExpression member))
      throw new ArgumentException("expression must directly refer to a field or property", nameof(expression));
    var param = Expression.Parameter(typeof(T));
    _getter = expression.Compile();
    // The setter assigns its parameter to the same member node, so a read-only member makes this
    // throw.
    _setter = Expression.Lambda<Action<T>>(Expression.Assign(member, param), param).Compile();
  }

  public static Accessor<T> FromExpression(Expression<Func<T>> expression)
  {
    if (expression == null)
      return null;
    return new Accessor<T>(expression);
  }

  public T Get()
  {
    return _getter();
  }

  public void Set(T value)
  {
    _setter(value);
  }
}
