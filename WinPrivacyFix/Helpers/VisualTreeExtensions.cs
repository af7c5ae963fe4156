using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace WinPrivacyFix.Helpers;

public static class VisualTreeExtensions
{
  /// <summary>
  /// The visual children of type <typeparamref name="T"/>, depth first when recursive.
  /// </summary>
  public static IEnumerable<T> GetVisualChildren<T>(this DependencyObject parent, bool recursive) where T : DependencyObject
  {
    for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
    {
      var child = VisualTreeHelper.GetChild(parent, i);
      if (child is T match)
        yield return match;
      if (recursive)
        foreach (var descendant in child.GetVisualChildren<T>(true))
          yield return descendant;
    }
  }

  /// <summary>
  /// The first descendant of type <typeparamref name="T"/> with the given name, or null.
  /// </summary>
  public static T FindVisualChild<T>(this DependencyObject parent, string name) where T : DependencyObject
  {
    return parent.GetVisualChildren<T>(true).FirstOrDefault(child => child is FrameworkElement element && element.Name == name);
  }
}
