/*
 * Picks the WPF data template for a States value: ON and OFF map to the settable templates, NONE
 * to a template that starts out empty, and anything else, including items that are not States, to
 * a new empty template.
 */
using System.Windows;
using System.Windows.Controls;
using WinPrivacyFixLibrary.Enums;

namespace WinPrivacyFix.View.Extensions
{
    public sealed class ActionObjectStateTemplateSelector : DataTemplateSelector
    {
        public DataTemplate OnTemplate { get; set; }
        public DataTemplate OffTemplate { get; set; }
        public DataTemplate NoneTemplate { get; set; } = new DataTemplate();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is States state)
                switch (state)
                {
                    case States.ON:
                        return OnTemplate;
                    case States.OFF:
                        return OffTemplate;
                    case States.NONE:
                        return NoneTemplate;
                }

            return new DataTemplate();
        }
    }
}
