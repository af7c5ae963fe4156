/*
 * Fills the window from the shared application state. The title comes from AppInformation, and
 * each feature's name and description, translated through the static Language, are bound as
 * key/value pairs to FeatureList.
 */
using System.Collections.Generic;
using System.Windows;
using AbDefault.Model.TipScreen;

namespace AbDefault.View.Controls.TipScreen
{
    /// <summary>
    /// Tells what the full version offers: the four features of the tip screen parameter, translated.
    /// </summary>
    public partial class TipFunctionLimitationWindow : Window
    {
        public TipFunctionLimitationWindow(TipScreenParameter parameter)
        {
            InitializeComponent();

            // Language and parameter must be non-null. All eight keys must be set and present in
            // the loaded language file, because GetTranslation throws KeyNotFoundException for an
            // unknown key.
            var language = AbstractApplication.Language;
            Title = AbstractApplication.AppInformation?.Title;
            FeatureList.ItemsSource = new[]
            {
                new KeyValuePair<string, string>(language.GetTranslation(parameter.Feature1Key), language.GetTranslation(parameter.Feature1DescriptionKey)),
                new KeyValuePair<string, string>(language.GetTranslation(parameter.Feature2Key), language.GetTranslation(parameter.Feature2DescriptionKey)),
                new KeyValuePair<string, string>(language.GetTranslation(parameter.Feature3Key), language.GetTranslation(parameter.Feature3DescriptionKey)),
                new KeyValuePair<string, string>(language.GetTranslation(parameter.Feature4Key), language.GetTranslation(parameter.Feature4DescriptionKey))
            };
            // The close button's caption is translated too, so the "AbGui.Ok" key must also exist.
            CloseButton.Content = language.GetTranslation("AbGui.Ok");
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
