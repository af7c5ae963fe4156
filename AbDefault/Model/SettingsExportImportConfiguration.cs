namespace AbDefault.Model
{
    /// <summary>
    /// How a settings view exports and imports the settings.
    /// </summary>
    public class SettingsExportImportConfiguration
    {
    }
}
