/*
 * Builds a fixed list of twelve privacy tweaks, derives three feature lists from it, and then
 * reads every tweak's registry state on a thread-pool thread. The constructor returns before that
 * read ends, so callers subscribe to InitializationDone. Its accessor and ReadStates share one
 * lock and one flag: a handler added in time is not missed, and a handler added late runs at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using WinPrivacyFixLibrary.Enums;

namespace WinPrivacyFixLibrary
{
    /// <summary>
    /// The privacy tweaks and the feature sets one-click applies.
    /// </summary>
    public sealed class WPAntiSpy
    {
        /// <summary>
        /// Each member has exactly one ActionObject in the constructor's list. TelemetryService is
        /// the one whose states read inverted, as Running and Stopped.
        /// </summary>
        public enum Feature
        {
            TelemetryService,
            Telemetry,
            AdvertisingId,
            WiFiSense,
            ActivityHistory,
            TailoredExperiences,
            FeedbackRequests,
            WebSearch,
            ClipboardSync,
            Recall,
            LocationTracking,
            Widgets
        }

        /// <summary>
        /// Guards _isInitialized and _initializationDone together, so adding a handler and
        /// finishing the read cannot interleave.
        /// </summary>
        private readonly object _initializationLock = new object();
        private bool _isInitialized;
        private EventHandler _initializationDone;

        /// <summary>
        /// One per feature, ready right after construction; their states are read in the background.
        /// </summary>
        public List<ActionObject> ActionObjects { get; }

        /// <summary>
        /// Every feature one-click may touch.
        /// </summary>
        public List<Feature> ParanoidFeatures { get; }

        /// <summary>
        /// The recommended features.
        /// </summary>
        public List<Feature> DefaultFeatures { get; }

        /// <summary>
        /// The features a fresh Windows already has applied.
        /// </summary>
        public List<Feature> WindowsDefault { get; }

        /// <summary>
        /// Raised once every state has been read; a handler added after that is called at once.
        /// </summary>
        public event EventHandler InitializationDone
        {
            add
            {
                lock (_initializationLock)
                {
                    // Before the read has finished, the handler is only stored, and ReadStates
                    // calls it once later.
                    if (!_isInitialized)
                    {
                        _initializationDone += value;
                        return;
                    }
                }
                // After the read has finished, the handler runs at once on the adding thread,
                // outside the lock.
                value(this, EventArgs.Empty);
            }
            remove
            {
                lock (_initializationLock)
                    _initializationDone -= value;
            }
        }

        public WPAntiSpy()
        {
            var hklm = Registry.LocalMachine;
            var hkcu = Registry.CurrentUser;
            const string policies = @"SOFTWARE\Policies\Microsoft\Windows\";
            // The three trailing values are onValue, offValue and absentValue. A null offValue
            // makes SetOff delete the value, and an absent value reads as absentValue, so
            // TelemetryService (4, 2, 2) counts as not applied on a fresh Windows.
            ActionObjects = new List<ActionObject>
            {
                new ActionObject(Feature.TelemetryService, "Telemetry service (DiagTrack)", CategoryType.Essential, true,
                    hklm, @"SYSTEM\CurrentControlSet\Services\DiagTrack", "Start", 4, 2, 2, needReboot: true),
                new ActionObject(Feature.Telemetry, "Diagnostic data", CategoryType.Essential, true,
                    hklm, policies + "DataCollection", "AllowTelemetry", 0, null, null),
                new ActionObject(Feature.AdvertisingId, "Advertising ID", CategoryType.Essential, true,
                    hkcu, @"Software\Microsoft\Windows\CurrentVersion\AdvertisingInfo", "Enabled", 0, 1, 1),
                new ActionObject(Feature.WiFiSense, "Wi-Fi Sense hotspots", CategoryType.Essential, true,
                    hklm, @"SOFTWARE\Microsoft\PolicyManager\default\WiFi\AllowAutoConnectToWiFiSenseHotspots", "value", 0, 1, 1,
                    maxWindowsVersion: 16299),
                new ActionObject(Feature.ActivityHistory, "Activity history", CategoryType.Recommended, true,
                    hklm, policies + "System", "PublishUserActivities", 0, null, null),
                new ActionObject(Feature.TailoredExperiences, "Tailored experiences", CategoryType.Recommended, true,
                    hkcu, @"Software\Microsoft\Windows\CurrentVersion\Privacy", "TailoredExperiencesWithDiagnosticDataEnabled", 0, 1, 1),
                new ActionObject(Feature.FeedbackRequests, "Feedback requests", CategoryType.Recommended, true,
                    hkcu, @"Software\Microsoft\Siuf\Rules", "NumberOfSIUFInPeriod", 0, null, null),
                new ActionObject(Feature.WebSearch, "Web results in Windows search", CategoryType.Recommended, true,
                    hkcu, @"Software\Policies\Microsoft\Windows\Explorer", "DisableSearchBoxSuggestions", 1, null, null,
                    needReboot: true, minWindowsVersion: 19041),
                new ActionObject(Feature.ClipboardSync, "Clipboard sync across devices", CategoryType.Recommended, true,
                    hkcu, @"Software\Microsoft\Clipboard", "EnableCloudClipboard", 0, 1, 0, minWindowsVersion: 17763),
                new ActionObject(Feature.Recall, "Recall snapshots", CategoryType.Recommended, true,
                    hkcu, @"Software\Policies\Microsoft\Windows\WindowsAI", "DisableAIDataAnalysis", 1, null, null,
                    minWindowsVersion: 26100),
                new ActionObject(Feature.LocationTracking, "Location services", CategoryType.Advanced, false,
                    hklm, policies + "LocationAndSensors", "DisableLocation", 1, null, null),
                new ActionObject(Feature.Widgets, "Widgets and news", CategoryType.Advanced, false,
                    hklm, @"SOFTWARE\Policies\Microsoft\Dsh", "AllowNewsAndInterests", 0, null, null,
                    needReboot: true, minWindowsVersion: 22000)
            };

            ParanoidFeatures = ActionObjects.Select(ao => ao.Feature).ToList();
            // RecommendedState is Experimental only when recommended is false. That drops
            // LocationTracking and Widgets and leaves ten features.
            DefaultFeatures = ActionObjects.Where(ao => ao.RecommendedState != States.Experimental).Select(ao => ao.Feature).ToList();
            // DefaultWindowsState holds where absentValue equals onValue. In this list only
            // ClipboardSync (on 0, absent 0) qualifies, because a null absentValue never matches a
            // non-null onValue.
            WindowsDefault = ActionObjects.Where(ao => ao.DefaultWindowsState).Select(ao => ao.Feature).ToList();

            // Until ReadStates reaches a tweak, its CurrentState stays the not-applied state that
            // its constructor set.
            Task.Run(ReadStates);
        }

        private void ReadStates()
        {
            // IsSet turns registry errors into a WPState, so one failing key does not stop the
            // loop or the event. That tweak keeps its earlier CurrentState.
            foreach (var actionObject in ActionObjects)
                actionObject.IsSet();

            EventHandler handlers;
            // The flag is set and the handlers are copied under the lock, then invoked outside it
            // on the thread-pool thread. A handler removed after the copy still gets this call.
            lock (_initializationLock)
            {
                _isInitialized = true;
                handlers = _initializationDone;
            }
            handlers?.Invoke(this, EventArgs.Empty);
        }
    }
}
