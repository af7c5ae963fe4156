/*
 * Settings saved through BaseSettings: a first-start flag, a background watcher switch and the set
 * of activated features, which is stored under the JSON name activatedFeatures.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using AlbeLix.Models;
using WinPrivacyFixLibrary;

namespace WinPrivacyFix.Model;

public class AppSettings : BaseSettings
{
  public bool IsFirstStart { get; set; } = true;

  public bool BackgroundWatcher { get; set; }


  [JsonPropertyName("activatedFeatures")]
  public HashSet<WPAntiSpy.Feature> ActivatedFeatures { get; set; } = new();

  public AppSettings(string path) : base(path)
  {
  }

  public AppSettings()
  {
    
  }

  /// <summary>
  /// Hides the base Load so callers get an AppSettings back.
  /// </summary>
  public new static AppSettings Load(string filePath)
  {
    return BaseSettings.Load<AppSettings>(filePath);
  }
}
