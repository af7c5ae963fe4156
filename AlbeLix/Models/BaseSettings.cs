/*
 * Serializes settings with System.Text.Json to the file path they carry. Load reads a file and
 * remembers its path so that Save writes back to the same file. Derived types load through
 * Load<T>, and Save serializes the runtime type so their extra properties are written too.
 */
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using AlbeLix.Interfaces;

namespace AlbeLix.Models
{
    /// <summary>
    /// Settings stored as JSON in the file they were created for or loaded from.
    /// </summary>
    public class BaseSettings : ISettings
    {
        private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions { WriteIndented = true };

        /// <summary>
        /// Left out of the JSON, so the file never records its own location.
        /// </summary>
        [JsonIgnore]
        public string FilePath { get; private set; }

        public string Language { get; set; }

        public double Version { get; set; }

        public bool IsAutomaticUpdateEnabled { get; set; }

        public double? MainWindowWidth { get; set; }

        public double? MainWindowHeight { get; set; }

        public double? MainWindowLeft { get; set; }

        public double? MainWindowTop { get; set; }

        public bool IsMainWindowMaximized { get; set; }

        public bool IsExpired { get; set; }

        public bool ReplaceSettingsOnRestart { get; set; }

        public BaseSettings()
        {
        }

        public BaseSettings(string path)
        {
            FilePath = path;
        }

        public static BaseSettings Load(string filePath)
        {
            return Load<BaseSettings>(filePath);
        }

        /// <summary>
        /// Throws when the file is missing or holds no valid JSON.
        /// </summary>
        public static T Load<T>(string filePath) where T : BaseSettings
        {
            var settings = JsonSerializer.Deserialize<T>(File.ReadAllText(filePath));
            // A file containing the JSON literal null deserializes to null, which is returned as
            // it is.
            if (settings != null)
                settings.FilePath = filePath;
            return settings;
        }

        public void Save()
        {
            // Needs FilePath, which is set either by the path constructor or by Load. The output
            // is indented for readability.
            File.WriteAllText(FilePath, JsonSerializer.Serialize(this, GetType(), _jsonOptions));
        }
    }
}
