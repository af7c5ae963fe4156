using System;
using System.IO;
using AlbeLix.Helper;
using CytaLin.Commons.Interfaces;

namespace AbDefault.Helper
{
    public static class SettingsFileBackupHelper
    {
        /// <summary>
        /// Moves an unreadable settings file aside, for example "Settings.json" to
        /// "Settings.json.20261213-160502.invalid", so the next start begins with defaults.
        /// </summary>
        public static void BackupInvalidSettingsFile(ICytaLin log, string settingsPath)
        {
            var backupPath = $"{settingsPath}.{DateTimeProvider.Now:yyyyMMdd-HHmmss}.invalid";
            try
            {
                File.Move(settingsPath, backupPath);
                log?.Warn($"Invalid settings file moved to '{backupPath}'");
            }
            catch (Exception ex)
            {
                log?.Error($"Could not move the invalid settings file '{settingsPath}' aside", ex);
            }
        }
    }
}
