/*
 * Positions an element by a translation worked out from sizes, where the attached RenderTransform
 * holds relative factors rather than pixels. UpdateRenderTranslation reads the factors, the
 * reference element (the target itself when none is set), the mode and the boundary offsets. It
 * turns them into pixels and writes a fresh TranslateTransform into the element's real
 * RenderTransform, either replacing it or replacing the translation inside a TransformGroup. Each
 * property callback recomputes and also hooks the recomputation to the target's Loaded event, the
 * reference's SizeChanged and, depending on the mode, the target's own SizeChanged and
 * RenderTransformOrigin changes. The reference handler is stored per target so the same delegate
 * can later be removed.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using WinPrivacyFix.Helpers;

namespace WinPrivacyFix.View.Extensions
{
    // ReSharper disable once InconsistentNaming
    /// <summary>
    /// Allows setting a RenderTransform that gets positioned relative to given parameters after rendering.
    /// </summary>
    public static class RelativeTranslateManager
    {
        /// <summary>
        /// Its X and Y are factors of half the reference's usable size, not pixels: X = 1 with a
        /// 200 wide reference and no offset gives a shift of 100, and X = -0.5 gives -50. The
        /// transform itself is only read and never placed on the element.
        /// </summary>
        public static readonly DependencyProperty RenderTransformProperty =
            DependencyProperty.RegisterAttached("RenderTransform", typeof(TranslateTransform),
                typeof(RelativeTranslateManager), new PropertyMetadata(null, OnRelativeRenderTransformChanged));

        /// <summary>
        /// When null, the target's own size is used as the reference, both in
        /// OnReferenceElementChanged and in UpdateRenderTranslation.
        /// </summary>
        public static readonly DependencyProperty ReferenceElementProperty =
            DependencyProperty.RegisterAttached("ReferenceElement", typeof(FrameworkElement),
                typeof(RelativeTranslateManager), new PropertyMetadata(null, OnReferenceElementChanged));

        /// <summary>
        /// Defaults to CenterToBoundary, the one mode that ignores the target's own size, so it
        /// needs no SizeChanged subscription on the target.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.RegisterAttached("Mode", typeof(RelativeTranslateMode), typeof(RelativeTranslateManager), new PropertyMetadata(RelativeTranslateMode.CenterToBoundary, OnModeChanged));

        /// <summary>
        /// Shrinks the reference size by its sides before the factors are applied; null counts as
        /// zero, and left must match right and top must match bottom.
        /// </summary>
        public static readonly DependencyProperty BoundaryOffsetProperty =
            DependencyProperty.RegisterAttached("BoundaryOffset", typeof(Thickness?), typeof(RelativeTranslateManager), new PropertyMetadata(null, OnBoundaryOffsetChanged));

        /// <summary>
        /// The handler that a reference element's SizeChanged calls for this target, kept so the
        /// same one can be removed when the reference changes.
        /// </summary>
        private static readonly DependencyProperty ReferenceSizeChangedHandlerProperty =
            DependencyProperty.RegisterAttached("ReferenceSizeChangedHandler", typeof(SizeChangedEventHandler), typeof(RelativeTranslateManager));

        public static TranslateTransform GetRenderTransform(DependencyObject obj)
        {
            return (TranslateTransform) obj.GetValue(RenderTransformProperty);
        }

        public static void SetRenderTransform(DependencyObject obj, TranslateTransform value)
        {
            obj.SetValue(RenderTransformProperty, value);
        }

        public static FrameworkElement GetReferenceElement(DependencyObject obj)
        {
            return (FrameworkElement) obj.GetValue(ReferenceElementProperty);
        }

        public static void SetReferenceElement(DependencyObject obj, FrameworkElement value)
        {
            obj.SetValue(ReferenceElementProperty, value);
        }

        public static RelativeTranslateMode GetMode(DependencyObject obj)
        {
            return (RelativeTranslateMode) obj.GetValue(ModeProperty);
        }

        public static void SetMode(DependencyObject obj, RelativeTranslateMode value)
        {
            obj.SetValue(ModeProperty, value);
        }

        public static Thickness? GetBoundaryOffset(DependencyObject obj)
        {
            return (Thickness?) obj.GetValue(BoundaryOffsetProperty);
        }

        public static void SetBoundaryOffset(DependencyObject obj, Thickness? value)
        {
            obj.SetValue(BoundaryOffsetProperty, value);
        }

        /// <summary>
        /// Rejects any other kind of existing RenderTransform, because SetRenderTranslateTransform
        /// would overwrite it; an identity, a TranslateTransform or a TransformGroup can take the
        /// computed translation.
        /// </summary>
        private static void OnRelativeRenderTransformChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement targetElement))
            {
                throw new InvalidOperationException(
                    $"{nameof(RelativeTranslateManager)}.RenderTransform can only be attached to {nameof(FrameworkElement)} descendants.");
            }

            if (targetElement.RenderTransform != null
                && targetElement.RenderTransform != Transform.Identity
                && !(targetElement.RenderTransform is TranslateTransform)
                && !(targetElement.RenderTransform is TransformGroup))
            {
                throw new InvalidOperationException(
                    $"Cannot set {nameof(FrameworkElement.RenderTransform)} when using {nameof(RelativeTranslateManager)}.RenderTransform.");
            }

            // Clearing the value to null does not recompute, so the last written translation stays
            // on the element.
            if (!(e.NewValue is TranslateTransform))
            {
                return;
            }

            // Before loading, ActualWidth and ActualHeight are still zero, so the computation
            // waits for Loaded.
            if (targetElement.IsLoaded)
            {
                UpdateRenderTranslation(targetElement);
            }
            else
            {
                targetElement.Loaded += TargetElement_Loaded;
            }
        }

        private static void TargetElement_Loaded(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement targetElement))
            {
                return;
            }

            // Unsubscribing first makes the handler run once per subscription; later updates come
            // from the size and property callbacks.
            targetElement.Loaded -= TargetElement_Loaded;
            UpdateRenderTranslation(targetElement);
        }

        /// <summary>
        /// One method for the target's own origin and size changes, so the same handler can be
        /// removed again.
        /// </summary>
        private static void TargetElement_Changed(object sender, EventArgs e)
        {
            UpdateRenderTranslation((FrameworkElement) sender);
        }

        private static void OnReferenceElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement targetElement))
            {
                throw new InvalidOperationException(
                    $"{nameof(RelativeTranslateManager)}.ReferenceElement can only be attached to {nameof(FrameworkElement)} descendants.");
            }

            // A null reference falls back to the target, matching what UpdateRenderTranslation
            // measures.
            var newReferenceElement = (FrameworkElement) e.NewValue ?? targetElement;
            // The lambda is created once per target and stored, because -= only removes the
            // identical delegate instance; a new lambda on every change would never detach from
            // the old reference.
            var handler = (SizeChangedEventHandler) targetElement.GetValue(ReferenceSizeChangedHandlerProperty);
            if (handler == null)
            {
                handler = (sender, args) => UpdateRenderTranslation(targetElement);
                targetElement.SetValue(ReferenceSizeChangedHandlerProperty, handler);
            }

            if (e.OldValue is FrameworkElement oldReferenceElement)
            {
                oldReferenceElement.SizeChanged -= handler;
            }

            // Resizing the new reference now recomputes this target's translation.
            newReferenceElement.SizeChanged += handler;
            UpdateRenderTranslation(targetElement);
        }

        private static void OnModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement targetElement))
            {
                throw new InvalidOperationException(
                    $"{nameof(RelativeTranslateManager)}.Mode can only be attached to {nameof(FrameworkElement)} descendants.");
            }

            // Enum.IsDefined also catches integer values cast to the enum that have no named
            // member.
            if (!Enum.IsDefined(typeof(RelativeTranslateMode), e.NewValue))
            {
                throw new NotSupportedException(
                    $"'{e.NewValue}' is not a valid value for {nameof(RelativeTranslateMode)}.Mode.");
            }

            // Only OriginToBoundary reads RenderTransformOrigin, so only that mode listens for its
            // changes. Old and new values always differ in a change callback, so when the old mode
            // is OriginToBoundary the new one cannot be.
            var descriptor =
                DependencyPropertyDescriptor.FromProperty(UIElement.RenderTransformOriginProperty, typeof(UIElement));
            if ((RelativeTranslateMode) e.OldValue == RelativeTranslateMode.OriginToBoundary)
            {
                descriptor.RemoveValueChanged(targetElement, TargetElement_Changed);
            }
            else if ((RelativeTranslateMode) e.NewValue == RelativeTranslateMode.OriginToBoundary)
            {
                descriptor.AddValueChanged(targetElement, TargetElement_Changed);
            }

            // Every mode except CenterToBoundary uses the target's own ActualWidth and
            // ActualHeight, so those modes follow its SizeChanged; moving from one such mode to
            // another removes and re-adds the handler, keeping a single subscription.
            if ((RelativeTranslateMode) e.OldValue != RelativeTranslateMode.CenterToBoundary)
            {
                targetElement.SizeChanged -= TargetElement_Changed;
            }

            if ((RelativeTranslateMode) e.NewValue != RelativeTranslateMode.CenterToBoundary)
            {
                targetElement.SizeChanged += TargetElement_Changed;
            }

            UpdateRenderTranslation(targetElement);
        }

        private static void OnBoundaryOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement targetElement))
            {
                throw new InvalidOperationException(
                    $"{nameof(RelativeTranslateManager)}.Mode can only be attached to {nameof(FrameworkElement)} descendants.");
            }

            // Null is treated as zero offsets.
            var thickness = (Thickness?) e.NewValue ?? new Thickness();
            // The computation only shrinks the size and never moves its centre, so only offsets
            // equal on opposite sides are accepted.
            if (!MathHelper.Equals(thickness.Left, thickness.Right, 12) || !MathHelper.Equals(thickness.Top, thickness.Bottom, 12))
            {
                throw new NotSupportedException(
                    $"Opposing boundary offsets must be balanced.");
            }

            UpdateRenderTranslation(targetElement);
        }

        private static void UpdateRenderTranslation(FrameworkElement targetElement)
        {
            var transform = GetRenderTransform(targetElement);
            // Without an attached transform there is nothing to compute, and the element's
            // RenderTransform is left as it is.
            if (transform == null)
            {
                return;
            }

            var referenceElement = GetReferenceElement(targetElement) ?? targetElement;
            var mode = GetMode(targetElement);
            var boundaryOffset = GetBoundaryOffset(targetElement) ?? new Thickness();
            // Example: a reference 200 wide with offsets of 10 on each side gives 180, so X = 1
            // shifts by 90.
            var referenceElementWidth = referenceElement.ActualWidth - boundaryOffset.Left - boundaryOffset.Right;
            var referenceElementHeight = referenceElement.ActualHeight - boundaryOffset.Top - boundaryOffset.Bottom;
            var translationX = transform.X * (referenceElementWidth / 2);
            var translationY = transform.Y * (referenceElementHeight / 2);

            // CenterToBoundary keeps the base shift, which moves the target by factors of the
            // reference's half size; the other modes correct it by the target's own size. The
            // examples below use a 200 by 100 reference, a 40 by 20 target and X = 1, whose base
            // shift is 100.
            if (mode != RelativeTranslateMode.CenterToBoundary)
            {
                if (mode == RelativeTranslateMode.OriginToBoundary)
                {
                    // With RenderTransformOrigin (0, 0) the origin point is (0, 0), so X gains (20
                    // - 0) * 1 and the shift becomes 120; origin (0.5, 0.5) adds nothing.
                    var originPoint = new Point(targetElement.ActualWidth * targetElement.RenderTransformOrigin.X,
                        targetElement.ActualHeight * targetElement.RenderTransformOrigin.Y);
                    // Math.Abs ties the correction's sign to the origin, not to the direction: X =
                    // -1 with origin (0, 0) gives -100 + 20 = -80.
                    translationX += (targetElement.ActualWidth / 2 - originPoint.X) * Math.Abs(transform.X);
                    translationY += (targetElement.ActualHeight / 2 - originPoint.Y) * Math.Abs(transform.Y);
                }
                else if (mode == RelativeTranslateMode.BoundaryToInside
                         || mode == RelativeTranslateMode.BoundaryToOutside)
                {
                    // BoundaryToInside pulls back by half the target: 100 - 20 = 80.
                    translationX -= targetElement.ActualWidth / 2 * transform.X;
                    translationY -= targetElement.ActualHeight / 2 * transform.Y;

                    // BoundaryToOutside then adds the full target size, ending at 80 + 40 = 120,
                    // half the target past the base shift.
                    if (mode == RelativeTranslateMode.BoundaryToOutside)
                    {
                        translationX += targetElement.ActualWidth * transform.X;
                        translationY += targetElement.ActualHeight * transform.Y;
                    }
                }
            }

            SetRenderTranslateTransform(targetElement, translationX, translationY);
        }

        private static void SetRenderTranslateTransform(FrameworkElement targetElement, double x, double y)
        {
            // A new transform is built on every update rather than changing the old one's X and Y.
            var translateTransform = new TranslateTransform(x, y);
            if (targetElement.RenderTransform is TransformGroup transformGroup)
            {
                // Only the first TranslateTransform in the group is replaced; other children such
                // as scales or rotations keep their place.
                var translateIndex = transformGroup.Children.IndexOf(t => t is TranslateTransform);
                // Add if it doesn't exist yet.
                if (translateIndex < 0)
                {
                    transformGroup.Children.Add(translateTransform);
                }
                else
                {
                    // Replace in place to avoid potential recalculations in transformation group when translation is added.
                    transformGroup.Children[translateIndex] = translateTransform;
                }
            }
            else
            {
                // Without a group, the whole RenderTransform is replaced.
                targetElement.RenderTransform = translateTransform;
            }
        }

        /// <summary>
        /// Returns the index of the first item the predicate matches, or -1 when none does, which
        /// includes an empty list.
        /// </summary>
        private static int IndexOf<T>(this IList<T> list, Predicate<T> predicate)
        {
            for (var i = 0; i < list.Count; i++)
            {
                if (predicate(list[i]))
                {
                    return i;
                }
            }

            return -1;
        }
    }
    // ReSharper restore InconsistentNaming
}
