/*
 * Collects attached properties and helpers for text elements. TextCase, inherited down the tree,
 * rewrites the text of a TextBlock, FormattedTextBlock or Run in lower or upper case. A hidden
 * OriginalText value keeps the uncased text, and a value-changed listener on the text property
 * keeps the two in step when the text changes later. Trim detection measures the plain text with
 * FormattedText against the arranged size and publishes the result as the read-only IsTrimmed.
 * When AutoToolTipWhenTrimmed is on it swaps the tooltip for the full text, and otherwise restores
 * a saved tooltip; BadgeManager and ToggleButtonManager only store values with no change
 * callbacks.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using AbGui.Controls.TextBlocks;

namespace WinPrivacyFix.View.Extensions
{
    public static class TextBlockHelper
    {
        #region Methods

        /// <summary>
        /// Gets the pure text from a <see cref="TextBlock"/> element.
        /// </summary>
        [SuppressMessage("ReSharper", "IdentifierTypo")]
        public static string GetPlainText(this TextBlock textBlock)
        {
            // With inlines, the text is read through a TextRange over the whole content so every
            // run is included; otherwise Text is returned.
            if (textBlock.Inlines.Count > 0)
            {
                var textRange = new TextRange(textBlock.ContentStart, textBlock.ContentEnd);
                return textRange.Text;
            }
            else
            {
                return textBlock.Text;
            }
        }

        #endregion
        
        #region TextCase

        /// <summary>
        /// Inherits, so setting it on a container reaches every TextBlock and Run below; elements
        /// with no known text property are skipped by TryGetTextProperty. Defaults to Original.
        /// </summary>
        public static readonly DependencyProperty TextCaseProperty =
            DependencyProperty.RegisterAttached(
                "TextCase",
                typeof(TextCase),
                typeof(TextBlockHelper),
                new FrameworkPropertyMetadata(TextCase.Original, FrameworkPropertyMetadataOptions.Inherits,
                    OnTextCaseChanged));

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        [AttachedPropertyBrowsableForType(typeof(Run))]
        public static TextCase GetTextCase(DependencyObject obj)
        {
            return (TextCase) obj.GetValue(TextCaseProperty);

        }

        public static void SetTextCase(DependencyObject obj, TextCase value)
        {
            obj.SetValue(TextCaseProperty, value);

        }

        /// <summary>
        /// Holds the uncased text behind TextCase; the key is private, so only this class can write
        /// it.
        /// </summary>
        private static readonly DependencyPropertyKey _originalTextPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "OriginalText",
                typeof(object),
                typeof(TextBlockHelper),
                new FrameworkPropertyMetadata());

        private static object GetOriginalText(DependencyObject obj)
        {
            return obj.GetValue(_originalTextPropertyKey.DependencyProperty);
        }

        private static void SetOriginalText(DependencyObject obj, string value)
        {
            obj.SetValue(_originalTextPropertyKey, value);
        }

        private static void OnTextCaseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!TryGetTextProperty(d, out var textProperty))
                return;

            var dpd =
                DependencyPropertyDescriptor.FromProperty(textProperty, d.GetType());

            // The text is captured only when leaving Original, so switching between two cases
            // reuses the stored text instead of capturing already-cased text: "Save" set to
            // AllUpper shows "SAVE", then AllLower shows "save".
            if (TextCase.Original.Equals(e.OldValue))
            {
                SetOriginalText(d, (string) d.GetValue(textProperty));
            }

            // Detach before restoring and attach after applying, so writing the cased text does
            // not itself re-enter OnTextChanged. Only leaving Original attaches, so a switch
            // between two cases keeps the one handler.
            if (TextCase.Original.Equals(e.NewValue))
            {
                dpd.RemoveValueChanged(d, OnTextChanged);
                ApplyTextCase(d);
            }
            else
            {
                ApplyTextCase(d);
                if (TextCase.Original.Equals(e.OldValue))
                    dpd.AddValueChanged(d, OnTextChanged);
            }
        }

        /// <summary>
        /// Runs after any change of the text property, including the one ApplyTextCase makes
        /// itself.
        /// </summary>
        private static void OnTextChanged(object sender, EventArgs e)
        {
            var obj = (DependencyObject) sender;
            if (!TryGetTextProperty(obj, out var textProperty))
                return;

            var text = (string) obj.GetValue(textProperty);
            var originalText = (string) GetOriginalText(obj);
            // The cased text equals the stored one ignoring case, so the handler's own write keeps
            // "Save" stored rather than "SAVE"; a new text such as "Open" differs, becomes the
            // stored text and shows as "OPEN". A new text that differs from the stored one only in
            // case is not stored.
            if (!string.Equals(text, originalText, StringComparison.CurrentCultureIgnoreCase))
            {
                SetOriginalText(obj, (string) obj.GetValue(textProperty));
            }

            // Writing the same cased string again raises no further change, so the re-entry stops
            // after one pass.
            ApplyTextCase(obj);
        }

        private static void ApplyTextCase(DependencyObject obj)
        {
            if (!TryGetTextProperty(obj, out var textProperty))
            {
                return;
            }

            var textCase = GetTextCase(obj);
            var text = (string) GetOriginalText(obj);
            // Original matches neither case and puts the stored text back as it is.
            switch (textCase)
            {
                case TextCase.AllLower:
                    text = text.ToLower();
                    break;
                case TextCase.AllUpper:
                    text = text.ToUpper();
                    break;
            }

            // SetCurrentValue changes the effective value without replacing a binding or local
            // value on the text property.
            obj.SetCurrentValue(textProperty, text);
        }

        private static bool TryGetTextProperty(DependencyObject obj, out DependencyProperty textProperty)
        {
            textProperty = null;
            // FormattedTextBlock is tested before TextBlock, so if it is also a TextBlock it still
            // maps to its own text property.
            if (obj is FormattedTextBlock)
            {
                textProperty = FormattedTextBlock.TextProperty;
            }
            else if (obj is TextBlock)
            {
                textProperty = TextBlock.TextProperty;
            }
            else if (obj is Run)
            {
                textProperty = Run.TextProperty;
            }

            return textProperty != null;
        }
        #endregion

        #region AutoToolTipWhenTrimmed

        /// <summary>
        /// Turning it on saves the current tooltip and reruns detection on each SizeChanged; only
        /// size changes trigger detection, not text changes.
        /// </summary>
        public static readonly DependencyProperty IsTrimDetectionEnabledProperty =
            DependencyProperty.RegisterAttached(
                "IsTrimDetectionEnabled",
                typeof(bool),
                typeof(TextBlockHelper),
                new PropertyMetadata(false, OnIsTrimDetectionEnabledChanged));

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsTrimDetectionEnabled(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsTrimDetectionEnabledProperty);
        }

        public static void SetIsTrimDetectionEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsTrimDetectionEnabledProperty, value);
        }

        /// <summary>
        /// Inherits down the tree. Turning it on also turns on detection, and turning it off leaves
        /// detection running.
        /// </summary>
        public static readonly DependencyProperty AutoToolTipWhenTrimmedProperty =
            DependencyProperty.RegisterAttached(
                "AutoToolTipWhenTrimmed",
                typeof(bool),
                typeof(TextBlockHelper),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits,
                    OnAutoToolTipWhenTrimmedChanged));

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetAutoToolTipWhenTrimmed(DependencyObject obj)
        {
            return (bool) obj.GetValue(AutoToolTipWhenTrimmedProperty);
        }

        public static void SetAutoToolTipWhenTrimmed(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoToolTipWhenTrimmedProperty, value);
        }

        private static readonly DependencyPropertyKey _originalToolTipPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "OriginalToolTip",
                typeof(object),
                typeof(TextBlockHelper),
                new FrameworkPropertyMetadata());

        private static object GetOriginalToolTip(DependencyObject obj)
        {
            return obj.GetValue(_originalToolTipPropertyKey.DependencyProperty);
        }

        /// <summary>
        /// Read-only so that only detection writes it; IsTrimmedProperty exposes it for reading.
        /// </summary>
        private static readonly DependencyPropertyKey _isTrimmedPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsTrimmed",
                typeof(bool),
                typeof(TextBlockHelper),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsTrimmedProperty = _isTrimmedPropertyKey.DependencyProperty;

        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsTrimmed(DependencyObject obj)
        {
            return (bool) obj.GetValue(IsTrimmedProperty);
        }

        /// <summary>
        /// Determines if a <see cref="TextBlock"/> control needs to be trimmed.
        /// </summary>
        [SuppressMessage("ReSharper", "IdentifierTypo")]
        public static bool NeedsTrim(TextBlock textBlock, string text = null, double? maxWidth = null,
            double? maxHeight = null)
        {
            // Before arrange, the actual sizes are not final, so the answer is false rather than a
            // guess.
            if (!textBlock.IsArrangeValid)
            {
                return false;
            }

            // The optional text and sizes let a caller test another text or size; by default the
            // element's own plain text and actual size are used.
            text = text ?? GetPlainText(textBlock);

            // Empty text never needs trimming.
            if (text == string.Empty)
            {
                return false;
            }

            maxWidth = maxWidth ?? textBlock.ActualWidth;
            maxHeight = maxHeight ?? textBlock.ActualHeight;
            var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight,
                textBlock.FontStretch);
            var formattedText = new FormattedText(
                text,
                Thread.CurrentThread.CurrentCulture,
                textBlock.FlowDirection,
                typeface,
                textBlock.FontSize,
                textBlock.Foreground,
                VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);

            // The available width minus horizontal padding, plus 0.5 of slack; ActualWidth 100
            // with padding 5 on each side gives 90.5. MinWidth is the width the text cannot go
            // below even when wrapped, so exceeding the limit means trimming.
            formattedText.MaxTextWidth = maxWidth.Value - textBlock.Padding.Left - textBlock.Padding.Right + 0.5;
            if (formattedText.MinWidth > formattedText.MaxTextWidth)
            {
                return true;
            }

            // With wrapping at that width, text taller than the padded height by 0.5 or more is
            // cut off: height 20 with padding 2 on each side leaves 16, so text 32 high exceeds it
            // by 16 and counts as trimmed.
            var textHeight = formattedText.Height;
            var textBlockHeight = maxHeight.Value - textBlock.Padding.Top - textBlock.Padding.Bottom;
            if (textHeight - textBlockHeight >= 0.5)
            {
                return true;
            }

            return false;
        }

        private static void OnIsTrimDetectionEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TextBlock textBlock))
            {
                return;
            }

            if (e.NewValue.Equals(true))
            {
                // The element's own tooltip is what detection restores while the text fits.
                textBlock.SetValue(_originalToolTipPropertyKey, textBlock.ToolTip);
                textBlock.SizeChanged += TextBlock_SizeChanged;
            }
            else
            {
                // Turning it off only stops listening; IsTrimmed and the current tooltip keep
                // their last values.
                textBlock.SizeChanged -= TextBlock_SizeChanged;
            }
        }

        private static void OnAutoToolTipWhenTrimmedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TextBlock textBlock))
            {
                return;
            }

            // Turning it on also records the tooltip and enables detection. Turning it off leaves
            // detection on, so the next detection puts the saved tooltip back instead of the full
            // text.
            if (e.NewValue.Equals(true))
            {
                textBlock.SetValue(_originalToolTipPropertyKey, textBlock.ToolTip);
                textBlock.SetValue(IsTrimDetectionEnabledProperty, true);
            }

            // Detection needs an arranged element, so before arrange it waits for one
            // LayoutUpdated; that handler removes itself and runs once.
            if (textBlock.IsArrangeValid)
            {
                DetectTextTrimmed(textBlock);
            }
            else
            {
                EventHandler layoutUpdatedHandler = null;
                layoutUpdatedHandler = (sender, ea) =>
                {
                    textBlock.LayoutUpdated -= layoutUpdatedHandler;
                    DetectTextTrimmed(textBlock);
                };
                textBlock.LayoutUpdated += layoutUpdatedHandler;
            }
        }

        private static void DetectTextTrimmed(TextBlock textBlock)
        {
            // Without TextTrimming the text is never marked trimmed, and the tooltip is left
            // untouched.
            if (textBlock.TextTrimming == TextTrimming.None)
            {
                textBlock.SetValue(_isTrimmedPropertyKey, false);
                return;
            }

            // The measurement goes through the dispatcher at DataBind priority, and Invoke waits
            // for its result.
            var isTrimmed = textBlock.Dispatcher.Invoke(
                () => NeedsTrim(textBlock), DispatcherPriority.DataBind);

            textBlock.SetValue(_isTrimmedPropertyKey, isTrimmed);
            // The full text becomes the tooltip only when the text is trimmed and
            // AutoToolTipWhenTrimmed is on. Every other case puts the saved tooltip back, which is
            // null if none was saved.
            if (isTrimmed)
            {
                if (GetAutoToolTipWhenTrimmed(textBlock).Equals(true))
                {
                    textBlock.ToolTip = GetPlainText(textBlock);
                    return;
                }
            }

            textBlock.ToolTip = GetOriginalToolTip(textBlock);
        }

        private static void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DetectTextTrimmed((TextBlock) sender);
        }

        #endregion
    }

    /// <summary>
    /// Holds a per-element flag with no change callback; nothing in this class reacts to it.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class BadgeManager
    {
        #region ShowBadge

        public static readonly DependencyProperty ShowBadgeProperty =
            DependencyProperty.RegisterAttached("ShowBadge", typeof(bool), typeof(BadgeManager),
                new PropertyMetadata(false));

        public static bool GetShowBadge(DependencyObject obj)
        {
            return (bool) obj.GetValue(ShowBadgeProperty);
        }

        public static void SetShowBadge(DependencyObject obj, bool value)
        {
            obj.SetValue(ShowBadgeProperty, value);
        }

        #endregion
    }

    /// <summary>
    /// Holds per-element switch settings without change callbacks; the values only take effect
    /// where something reads them.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class ToggleButtonManager
    {
        #region SwitchPosition

        /// <summary>
        /// Defaults to Dock.Left.
        /// </summary>
        public static readonly DependencyProperty SwitchPositionProperty =
            DependencyProperty.RegisterAttached("SwitchPosition", typeof(Dock), typeof(ToggleButtonManager),
                new PropertyMetadata(Dock.Left));

        public static Dock GetSwitchPosition(DependencyObject obj)
        {
            return (Dock) obj.GetValue(SwitchPositionProperty);
        }

        public static void SetSwitchPosition(DependencyObject obj, Dock value)
        {
            obj.SetValue(SwitchPositionProperty, value);
        }

        #endregion

        #region SwitchWidth

        /// <summary>
        /// NaN is the default, the same value WPF uses for an unset Width.
        /// </summary>
        public static readonly DependencyProperty SwitchWidthProperty =
            DependencyProperty.RegisterAttached("SwitchWidth", typeof(double), typeof(ToggleButtonManager),
                new PropertyMetadata(double.NaN));

        public static double GetSwitchWidth(DependencyObject obj)
        {
            return (double) obj.GetValue(SwitchWidthProperty);
        }

        public static void SetSwitchWidth(DependencyObject obj, double value)
        {
            obj.SetValue(SwitchWidthProperty, value);
        }

        #endregion

        #region SwitchHeight

        /// <summary>
        /// Defaults to NaN, like SwitchWidth.
        /// </summary>
        public static readonly DependencyProperty SwitchHeightProperty =
            DependencyProperty.RegisterAttached("SwitchHeight", typeof(double), typeof(ToggleButtonManager),
                new PropertyMetadata(double.NaN));

        public static double GetSwitchHeight(DependencyObject obj)
        {
            return (double) obj.GetValue(SwitchHeightProperty);
        }

        public static void SetSwitchHeight(DependencyObject obj, double value)
        {
            obj.SetValue(SwitchHeightProperty, value);
        }

        #endregion

        #region UncheckedText

        /// <summary>
        /// Null by default; the unchecked and checked texts are stored as separate properties.
        /// </summary>
        public static readonly DependencyProperty UncheckedTextProperty =
            DependencyProperty.RegisterAttached("UncheckedText", typeof(string), typeof(ToggleButtonManager),
                new PropertyMetadata(null));

        public static string GetUncheckedText(DependencyObject obj)
        {
            return (string) obj.GetValue(UncheckedTextProperty);
        }

        public static void SetUncheckedText(DependencyObject obj, string value)
        {
            obj.SetValue(UncheckedTextProperty, value);
        }

        #endregion

        #region CheckedText

        public static readonly DependencyProperty CheckedTextProperty =
            DependencyProperty.RegisterAttached("CheckedText", typeof(string), typeof(ToggleButtonManager),
                new PropertyMetadata(null));

        public static string GetCheckedText(DependencyObject obj)
        {
            return (string) obj.GetValue(CheckedTextProperty);
        }

        public static void SetCheckedText(DependencyObject obj, string value)
        {
            obj.SetValue(CheckedTextProperty, value);
        }

        #endregion
    }
}
