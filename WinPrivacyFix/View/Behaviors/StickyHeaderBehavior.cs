using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;
using WinPrivacyFix.Helpers;

namespace WinPrivacyFix.View.Behaviors
{
    /// <summary>
    /// Pins the header of the topmost visible HeaderedContentControl to the top of the ScrollViewer
    /// by translating it down. IsSticky tells styles when a header is pinned.
    /// </summary>
    public sealed class StickyHeaderBehavior : Behavior<ScrollViewer>
    {
        /// <summary>
        /// The property is read-only and attached, so only this behavior can write it, through the
        /// key.
        /// </summary>
        static readonly DependencyPropertyKey
            _isStickyPropertyKey = DependencyProperty.RegisterAttachedReadOnly(
                "IsSticky",
                typeof(bool),
                typeof(StickyHeaderBehavior),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsStickyProperty = _isStickyPropertyKey.DependencyProperty;

        public static bool GetIsSticky(UIElement uiElement)
        {
            return (bool) uiElement.GetValue(IsStickyProperty);
        }

        public string HeaderElementName { get; set; } = "HeaderSite";

        protected override void OnAttached()
        {
            // This runs on every layout pass of the scroll viewer, so the handler does all its
            // work each time.
            this.AssociatedObject.LayoutUpdated += OnLayoutUpdated;
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.LayoutUpdated -= OnLayoutUpdated;
        }

        void OnLayoutUpdated(object sender, EventArgs e)
        {
            var currentHcc = GetFirstVisibleItem<HeaderedContentControl>();
            if (currentHcc is null)
                return;

            // Headers are sorted top to bottom so that index + 1 is the header directly below the
            // current one.
            var uiElements = AssociatedObject.GetVisualChildren<HeaderedContentControl>(true)
                                             .Select(hcc => FindHeaderElement(hcc))
                                             .OrderBy(GetYOffset)
                                             .ToList();

            var currentUiElement = FindHeaderElement(currentHcc);

            // The measured offset already includes the current translation. Subtracting it gives
            // the shift that puts the header at the viewer's top. Example: natural top -40 with Y
            // = 30 measures -10, so the shift is 30 - (-10) = 40.
            var yOffset = GetYOffset(currentUiElement);
            var currentYOffset = (currentUiElement.RenderTransform as TranslateTransform)?.Y ?? 0;
            var translateYValue = currentYOffset - yOffset;

            var index = uiElements.IndexOf(currentUiElement);

            UIElement nextElement = null;
            var nextElementYOffset = -1d;
            if (index + 1 < uiElements.Count)
            {
                nextElement = uiElements[index + 1];
                nextElementYOffset = GetYOffset(nextElement);
            }
            
            // The header stays pinned only while there is no next header (-1) or the next one is
            // still further down than this header's height. Once the next header reaches it, the
            // pin is dropped.
            if (!MathHelper.Equals(translateYValue, 0d, 6) &&
                (nextElementYOffset < 0 || nextElementYOffset > currentUiElement.DesiredSize.Height))
            {
                if (!(currentUiElement.RenderTransform is TranslateTransform))
                {
                    currentUiElement.RenderTransform = new TranslateTransform();
                }
                
                ((TranslateTransform) currentUiElement.RenderTransform).Y = translateYValue;
            }
            else
            {
                currentUiElement.RenderTransform = null;
            }

            // Measured value because translate up from parent. Despite 0 translate transform it's not zero in it's measurements.
            var isSticky = !MathHelper.Equals((currentUiElement.RenderTransform as TranslateTransform)?.Y ?? 0, 0, 6);
            currentUiElement.SetValue(_isStickyPropertyKey, isSticky);

            if (nextElement != null)
            {
                // Clearing the next header's transform keeps it in normal flow even if it was
                // pinned on an earlier pass.
                nextElement.RenderTransform = null;
                nextElement.SetValue(_isStickyPropertyKey, false);
            }
        }

        /// <summary>
        /// Item control doesn't have a header site and therefor a header that is used in the topmost visible item should be checked for it's header site
        /// in order to find the <see cref="UIElement"/> that fits in the StickyHeaderBehavior flow. Default is "HeaderSite" element.
        /// </summary>
        UIElement FindHeaderElement(HeaderedContentControl headeredContentControl)
        {
            UIElement element = null;

            // If set try to find the element. Continue when no matching element to check for Template types that might be different in other templates.
            if (!string.IsNullOrEmpty(HeaderElementName))
            {
                element = headeredContentControl.Template.FindName(HeaderElementName, headeredContentControl) as UIElement;
                element = element ?? headeredContentControl.FindVisualChild<UIElement>(HeaderElementName);
            }

            // Return element if element found. Else take header control.
            return element ?? headeredContentControl.Header as UIElement;
        }

        /// <summary>
        /// Returns the first visible UIElement that's visible 
        /// </summary>
        T GetFirstVisibleItem<T>() where T : UIElement
        {
            var yDelta = double.MaxValue;
            T rv = default(T);

            foreach (var item in AssociatedObject.GetVisualChildren<T>(true))
            {
                // This is the item's bottom edge relative to the viewer's top. A negative value
                // means the item has scrolled fully above.
                double itemYDelta = GetYOffset(item) + item.DesiredSize.Height;

                if (itemYDelta < 0)
                    continue; // Item off screen to the top

                // Item still in view
                if (Math.Abs(itemYDelta) <= Math.Abs(yDelta))
                {
                    yDelta = itemYDelta;
                    rv = item;
                }
            }

            return rv;
        }

        double GetYOffset(UIElement uiElement)
        {
            GeneralTransform gt = uiElement.TransformToVisual(AssociatedObject);
            // The cast requires TransformToVisual to return a MatrixTransform. Any other transform
            // type throws InvalidCastException.
            MatrixTransform transform = (MatrixTransform) gt;

            return transform.Matrix.OffsetY;
        }
    }
}
