/*
 * Registers three attached properties, a glyph DataTemplate, a glyph Style and a caption Style,
 * each with a null default and a static get/set pair so XAML can set or bind them on an element.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlbeLix.Helper
{
	/// <summary>
	///  gives a control the ability to have a binding-able Glyph property
	/// </summary>
	public static class GlyphManager
	{
		/// <summary>
		/// The Glyph attached property allows us to specifiy a custom glyph
		/// and bind to a viewmodel property.
		/// </summary>
		public static readonly DependencyProperty GlyphProperty = DependencyProperty.RegisterAttached(
			nameof(GlyphProperty).Replace("Property", string.Empty),
			typeof(DataTemplate),
			typeof(GlyphManager),
			new PropertyMetadata(null));

		/// <summary>
		/// The attribute only limits where designers offer the property to Control types; the
		/// accessors accept any DependencyObject.
		/// </summary>
		[AttachedPropertyBrowsableForType(typeof(Control))]
		public static DataTemplate GetGlyph(DependencyObject obj) => (DataTemplate)obj.GetValue(GlyphProperty);

		public static void SetGlyph(DependencyObject obj, DataTemplate value) => obj.SetValue(GlyphProperty, value);

		/// <summary>
		/// The registered name comes from stripping "Property" off the field name, so
		/// "GlyphStyleProperty" becomes "GlyphStyle", which matches GetGlyphStyle and SetGlyphStyle
		/// as XAML expects.
		/// </summary>
		public static readonly DependencyProperty GlyphStyleProperty = DependencyProperty.RegisterAttached(
			nameof(GlyphStyleProperty).Replace("Property", string.Empty),
			typeof(Style),
			typeof(GlyphManager),
			new PropertyMetadata(null));

		[AttachedPropertyBrowsableForType(typeof(Control))]
		public static Style GetGlyphStyle(DependencyObject obj) => (Style)obj.GetValue(GlyphStyleProperty);

		public static void SetGlyphStyle(DependencyObject obj, Style value) => obj.SetValue(GlyphStyleProperty, value);

		public static readonly DependencyProperty CaptionStyleProperty = DependencyProperty.RegisterAttached(
			nameof(CaptionStyleProperty).Replace("Property", string.Empty),
			typeof(Style),
			typeof(GlyphManager),
			new PropertyMetadata(null));

		[AttachedPropertyBrowsableForType(typeof(Control))]
		public static Style GetCaptionStyle(DependencyObject obj) => (Style)obj.GetValue(CaptionStyleProperty);

		public static void SetCaptionStyle(DependencyObject obj, Style value) => obj.SetValue(CaptionStyleProperty, value);
	}
}
