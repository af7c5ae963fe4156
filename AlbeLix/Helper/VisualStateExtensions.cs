/*
 * Defines attached properties that hold DataTemplates of visual state groups. Setting
 * VisualStateFromTemplate instantiates the template, takes the visual state groups from its root
 * element, puts them in place of the target element's own groups and then refreshes layout.
 * VisualStateGroupTemplate only stores its template.
 */
using System.Collections;
using System.Windows;

namespace AlbeLix.Helper;
	/// <summary>
	/// Supports defining VisualStates in a DataTemplate
	/// </summary>
public class VisualStateExtensions : DependencyObject
{
	/// <summary>
	/// VisualStateGroupTemplate Attached Dependency Property
	/// </summary>
	public static readonly DependencyProperty VisualStateGroupTemplateProperty =
		DependencyProperty.RegisterAttached("VisualStateGroupTemplate", typeof(DataTemplate), typeof(VisualStateExtensions),
			new PropertyMetadata());

	public static void SetVisualStateGroupTemplate(UIElement element, DataTemplate value)
	{
		element.SetValue(VisualStateGroupTemplateProperty, value);
	}

	public static DataTemplate GetVisualStateGroupTemplate(UIElement element)
	{
		return (DataTemplate)element.GetValue(VisualStateGroupTemplateProperty);
	}

	/// <summary>
	/// Reads the same VisualStateGroupTemplateProperty, so it returns what
	/// GetVisualStateGroupTemplate returns.
	/// </summary>
	[System.Obsolete("Use attached property `VisualStateGroupTemplate` instead.")]
	public static DataTemplate GetOverWidth(UIElement element)
	{
		return (DataTemplate)element.GetValue(VisualStateGroupTemplateProperty);
	}

	/// <summary>
	/// VisualStateFromTemplate Attached Dependency Property - copies visual states from another template, overwriting the defaults
	/// so that the copied designs will be displayed instead
	/// </summary>
	public static readonly DependencyProperty VisualStateFromTemplateProperty =
		DependencyProperty.RegisterAttached("VisualStateFromTemplate", typeof(DataTemplate), typeof(VisualStateExtensions),
										new PropertyMetadata(null, VisualStateFromTemplateChanged));

	public static void SetVisualStateFromTemplate(UIElement element, DataTemplate value)
	{
		element.SetValue(VisualStateFromTemplateProperty, value);
	}

	public static DataTemplate GetVisualStateFromTemplate(UIElement element)
	{
		return (DataTemplate)element.GetValue(VisualStateFromTemplateProperty);
	}

	private static void VisualStateFromTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		if (d is FrameworkElement current)
		{
			// This is the collection attached to the element, so editing it below changes the
			// element's own states.
			IList? list = VisualStateManager.GetVisualStateGroups(current);

			if (list != null)
			{
				DataTemplate visualStateFromTemplate = (DataTemplate)e.NewValue;

				// LoadContent builds a new copy of the template tree; a null template or a root
				// that is not a FrameworkElement returns early, skipping the group swap and the
				// layout update.
				if (visualStateFromTemplate?.LoadContent() is not FrameworkElement content) return;

				IList templateGroups = VisualStateManager.GetVisualStateGroups(content);

				// A template without groups leaves the element's current groups in place instead
				// of clearing them.
				if (templateGroups != null && templateGroups.Count > 0)
				{
					list.Clear();
					foreach (object group in templateGroups)
					{
						list.Add(group);
					}

				}
			}

			// Runs whenever the element is a FrameworkElement, even when the groups were left
			// unchanged.
			current.UpdateLayout();
		}
	}
}
