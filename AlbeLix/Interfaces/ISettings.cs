/*
 * Settings contract of read-write properties plus Save; the window size and position values are
 * nullable doubles, so an implementation can report that no value is stored.
 */
using System;

namespace AlbeLix.Interfaces
{
    public interface ISettings
    {
        string Language { get; set; }

        double Version { get; set; }

        bool IsAutomaticUpdateEnabled { get; set; }

        double? MainWindowWidth { get; set; }

        double? MainWindowHeight { get; set; }

        double? MainWindowLeft { get; set; }

        double? MainWindowTop { get; set; }

        bool IsMainWindowMaximized { get; set; }

        bool IsExpired { get; set; }

        bool ReplaceSettingsOnRestart { get; set; }

        void Save();
    }
}
