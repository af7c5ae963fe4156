/*
 * Chooses among three templates by a progress number: 80 and above is happy, 50 to 79 is unhappy,
 * and anything below 50 is sad. A double is truncated to an int first, so 79.9 becomes 79 and
 * picks the unhappy template; items of any other type get null.
 */
using System.Windows;
using System.Windows.Controls;

namespace WinPrivacyFix.View.Extensions
{
    public sealed class ProgressToHappinessTemplateSelector : DataTemplateSelector
    {
        public DataTemplate HappyTemplate { get; set; }
        public DataTemplate UnhappyTemplate { get; set; }
        public DataTemplate SadTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is double)
            {
                var progress = (double) item;
                item = (int) progress;
            }

            if (item is int)
            {
                var progress = (int) item;

                if (progress >= 80)
                    return HappyTemplate;

                if (progress >= 50)
                    return UnhappyTemplate;

                return SadTemplate;
            }

            return null;
        }
    }
}
