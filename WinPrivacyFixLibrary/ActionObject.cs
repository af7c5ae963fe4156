using System;
using System.Security;
using Microsoft.Win32;
using WinPrivacyFixLibrary.Enums;

namespace WinPrivacyFixLibrary
{
    /// <summary>
    /// One tweak: a registry value that holds <c>onValue</c> when the tweak is applied. SetOff writes
    /// <c>offValue</c>, Windows' own value, or deletes the value when that is null; an absent value
    /// reads as <c>absentValue</c>.
    /// </summary>
    public sealed class ActionObject
    {
        private readonly RegistryKey _hive;
        private readonly string _keyPath;
        private readonly string _valueName;
        private readonly object _onValue;
        private readonly object _offValue;
        private readonly object _absentValue;
        private readonly bool _needReboot;
        private readonly bool _recommended;

        public WPAntiSpy.Feature Feature { get; }

        public string Name { get; }

        public CategoryType Category { get; }

        /// <summary>
        /// Lowest and highest Windows build with this setting; 0 means no bound.
        /// </summary>
        public int MinWindowsVersion { get; }

        public int MaxWindowsVersion { get; }

        /// <summary>
        /// The telemetry service's toggle is inverted, so its checkbox reads back what was set.
        /// </summary>
        public SetStates SetOnState => IsService ? SetStates.Invert : SetStates.Normal;

        /// <summary>
        /// The state of the last read or change; Set (Running for the service) until one is done.
        /// </summary>
        public States CurrentState { get; private set; }

        /// <summary>
        /// True when a fresh Windows already has the tweak applied.
        /// </summary>
        public bool DefaultWindowsState => Equals(_absentValue, _onValue);

        public States WindowsDefaultState => StateOf(DefaultWindowsState);

        /// <summary>
        /// For the service this is given in the view model's inverted reading, in which Running means stopped.
        /// </summary>
        public States RecommendedState => !_recommended ? States.Experimental : IsService ? States.Running : StateOf(true);

        private bool IsService => Feature == WPAntiSpy.Feature.TelemetryService;

        internal ActionObject(WPAntiSpy.Feature feature, string name, CategoryType category, bool recommended,
            RegistryKey hive, string keyPath, string valueName, object onValue, object offValue, object absentValue,
            bool needReboot = false, int minWindowsVersion = 0, int maxWindowsVersion = 0)
        {
            Feature = feature;
            Name = name;
            Category = category;
            _recommended = recommended;
            _hive = hive;
            _keyPath = keyPath;
            _valueName = valueName;
            _onValue = onValue;
            _offValue = offValue;
            _absentValue = absentValue;
            _needReboot = needReboot;
            MinWindowsVersion = minWindowsVersion;
            MaxWindowsVersion = maxWindowsVersion;
            CurrentState = StateOf(false);
        }

        /// <summary>
        /// Whether the change only takes effect after a restart.
        /// </summary>
        public bool NeedReboot() => _needReboot;

        public WPState IsSet()
        {
            return Run(() =>
            {
                using var key = _hive.OpenSubKey(_keyPath);
                var applied = Equals(key?.GetValue(_valueName) ?? _absentValue, _onValue);
                CurrentState = StateOf(applied);
                return applied ? WPState.StatusType.done : WPState.StatusType.todo;
            });
        }

        /// <summary>
        /// Applies the tweak.
        /// </summary>
        public WPState SetOn() => Change(WPState.StatusType.done, _onValue);

        /// <summary>
        /// Takes the tweak back.
        /// </summary>
        public WPState SetOff() => Change(WPState.StatusType.todo, _offValue);

        private WPState Change(WPState.StatusType wanted, object value)
        {
            var state = IsSet();
            if (state.status == wanted)
                return new WPState(WPState.StatusType.Unchanged);
            if (state.status != WPState.StatusType.done && state.status != WPState.StatusType.todo)
                return state;

            var written = Run(() =>
            {
                using var key = _hive.CreateSubKey(_keyPath);
                if (value == null)
                    key.DeleteValue(_valueName, false);
                else
                    key.SetValue(_valueName, value);
                return wanted;
            });
            return written.status == wanted ? IsSet() : written;
        }

        private static WPState Run(Func<WPState.StatusType> action)
        {
            try
            {
                return new WPState(action());
            }
            catch (Exception e) when (e is UnauthorizedAccessException || e is SecurityException)
            {
                return new WPState(WPState.StatusType.errored_gaining_access);
            }
            catch (Exception)
            {
                return new WPState(WPState.StatusType.errored_optimizing);
            }
        }

        private States StateOf(bool applied)
        {
            if (IsService)
                return applied ? States.Stopped : States.Running;
            return applied ? States.Unset : States.Set;
        }
    }
}
