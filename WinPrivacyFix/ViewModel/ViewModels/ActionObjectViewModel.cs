/*
 * Wraps one ActionObject as a toggle and translates between checkbox state and the object's own
 * state values. The constructor picks which state counts as checked, IsChecked compares
 * CurrentState against it, and the setter calls SetOn or SetOff on the model. Apps run on a worker
 * thread and other categories run synchronously. FinishSetIsChecked then re-enables editing,
 * refreshes the computed bindings and publishes ActionObjectChanged. It also runs for every
 * instance when a one-click optimization finishes.
 */
using AlbeLix.ViewModels;
using AbLanguage.Interface;
using CytaLin.Commons.Interfaces;
using AlbeLix.Models;
using System.Windows.Threading;
using WinPrivacyFix.Model.Messages;
using WinPrivacyFixLibrary;
using WinPrivacyFixLibrary.Enums;
using Easy.MessageHub;
using WinPrivacyFix.Logic;

namespace WinPrivacyFix.ViewModel.ViewModels
{
    public sealed class ActionObjectViewModel : BaseViewModel
    {
        #region Fields
        readonly ICytaLin _log;
        readonly IMessageHub _messageHub;
        readonly ILanguage _language;
        readonly AppInformation _appInformation;
        readonly Dispatcher _dispatcher;
        readonly ActionObject _actionObject;

        bool _canChange = true;
        bool _needsRestart;
        #endregion

        #region Properties
        public bool CanChange
        {
            get => _canChange;
            private set => SetProperty(ref _canChange, value);
        }

        public bool NeedsRestart
        {
            get => _needsRestart;
            set => SetProperty(ref _needsRestart, value);
        }

        public States RecommendationState
        {
            get
            {
                if (_actionObject is null) return States.Set;

                // Experimental recommendations stay Experimental whatever the current state.
                // Otherwise Unset means the current state already equals the recommended one, and
                // Set means it differs.
                if (RecommendedState == States.Experimental)
                {
                    return States.Experimental;
                }

                return RecommendedState == CurrentState ? States.Unset : States.Set;
            }
        }

        #region Check Box
        public bool IsChecked
        {
            get => CurrentState == CheckedState;
            set
            {
                // In the website version, Essential and Recommended features cannot be toggled.
                // The limitation screen is shown and nothing changes, before the value is even
                // compared.
                if (IsWebsiteVersion)
                {
                    if (Category == CategoryType.Essential || Category == CategoryType.Recommended)
                    {
                        _messageHub.Publish(new ShowTipFeatureLimitationScreen());
                        return;
                    }
                }

                if (value == IsChecked) return;

                // CanChange stays false for the whole change, including while an app task runs on
                // a worker thread, until FinishSetIsChecked sets it back.
                CanChange = false;

                if (Category == CategoryType.App)
                {
                    // App changes run off the UI thread and ignore SetOnState inversion.
                    // FinishSetIsChecked is passed back through the dispatcher so that it runs on
                    // the dispatcher's thread.
                    System.Threading.Tasks.Task.Run(() =>
                    {
                        SetOnOffState(value);

                        _dispatcher.Invoke(() =>
                        {
                            FinishSetIsChecked();
                        });
                    });
                }
                else
                {
                    // When SetOnState is Invert, checking the box calls SetOff and unchecking it
                    // calls SetOn.
                    SetOnOffState(value, _actionObject.SetOnState == SetStates.Invert);
                    FinishSetIsChecked();
                }
            }
        }
        #endregion

        public string Title
        {
            get
            {
                if (_actionObject.Category == CategoryType.App) return _actionObject.Name;

                return _language.GetTranslation($"WinPrivacyFix.Feature.{Feature}");
            }
        }

        public string ToolTipDescription
        {
            get
            {
                // If the feature-specific lookup throws, apps fall back to the shared app
                // description key. Other features log the error and return an empty description.
                try
                {
                    return _language.GetTranslation($"WinPrivacyFix.Feature.{Feature}.Desc");
                }
                catch (System.Exception e)
                {
                    if (_actionObject.Category == CategoryType.App)
                    {
                        return _language.GetTranslation($"WinPrivacyFix.Feature.APP.Desc");
                    }

                    _log.Error($"Error while getting tooltip description for feature '{Feature}'", e);
                    return "";
                }
            }
        }

        public States UncheckedState { get; }

        public States CheckedState { get; }

        public CategoryType Category => _actionObject.Category;

        public States CurrentState
        {
            get
            {
                // TelemetryService states are mapped: model Running is reported as Stopped, which
                // equals CheckedState, so IsChecked is true. Model Stopped is reported as Running.
                if (Feature == WPAntiSpy.Feature.TelemetryService)
                {
                    return _actionObject.CurrentState != States.Stopped ? States.Stopped : States.Running;
                }

                return _actionObject.CurrentState;
            }
        }

        public bool DefaultValue => _actionObject?.DefaultWindowsState ?? false;

        public WPAntiSpy.Feature Feature => _actionObject.Feature;

        public bool IsWebsiteVersion => _appInformation.Purpose == Purpose.WebsiteVersion;

        public int MinWindowsVersion => _actionObject.MinWindowsVersion;

        public int MaxWindowsVersion => _actionObject.MaxWindowsVersion;

        public States RecommendedState => _actionObject.RecommendedState;

        public string ToolTipTitle => Title;

        public States WindowsDefaultState => _actionObject.WindowsDefaultState; 
        #endregion

        #region Constructor
        public ActionObjectViewModel(
            ICytaLin log,
            IMessageHub messageHub,
            ILanguage language,
            AppInformation appInformation,
            Dispatcher dispatcher, 
            ActionObject actionObject)
        {
            _log = log;
            _messageHub = messageHub;
            _language = language;
            _appInformation = appInformation;
            _dispatcher = dispatcher;
            _actionObject = actionObject;

            // Feature is tested before Category, so TelemetryService uses Running/Stopped even if
            // its category were App. Both properties read _actionObject, so it must be assigned
            // first.
            if (Feature == WPAntiSpy.Feature.TelemetryService)
            {
                UncheckedState = States.Running;
                CheckedState = States.Stopped;
            }
            else if (Category == CategoryType.App)
            {
                UncheckedState = States.Uninstalled;
                CheckedState = States.Installed;
            }
            else
            {
                UncheckedState = States.Set;
                CheckedState = States.Unset;
            }

            SubscribeToMessages();
        }

        void SubscribeToMessages()
        {
            _messageHub.Subscribe<SetNeedsRestartToActionObject>(SetNeedsRestartToActionObject);

            _messageHub.Subscribe<OneClickOptimizationFinished>(_ =>
            {
                FinishSetIsChecked();
            });
        }

        void SetNeedsRestartToActionObject(SetNeedsRestartToActionObject msg)
        {
            if (msg.Feature != Feature) return;

            NeedsRestart = msg.NeedsRestart;
        } 
        #endregion

        #region Methods
        void SetOnOffState(bool value, bool invert = false)
        {
            // The XOR chooses the call. For example, value true with invert false calls SetOn, and
            // value true with invert true calls SetOff.
            var r = value ^ invert ? _actionObject.SetOn() : _actionObject.SetOff();

            // NeedsRestart is re-read from NeedReboot only when the call reports a change.
            // Unchanged or Error results leave it as it was.
            if (r.status != WPState.StatusType.Unchanged && r.status != WPState.StatusType.Error)
            {
                NeedsRestart = _actionObject.NeedReboot();
            }
        }

        void FinishSetIsChecked()
        {
            CanChange = true;
            // These properties are computed from the model, so their change notifications are
            // raised by hand.
            InvokePropertyChanged(nameof(IsChecked));
            InvokePropertyChanged(nameof(CurrentState));
            InvokePropertyChanged(nameof(RecommendationState));
            _messageHub.Publish(new ActionObjectChanged(this));
        }
        #endregion

        #region Delegates
        /// <summary>
        /// Takes only the ActionObject; the other constructor arguments must be supplied by
        /// whatever provides the delegate. MainViewModel calls it once per ActionObject.
        /// </summary>
        public delegate ActionObjectViewModel Factory(ActionObject actionObject);
        #endregion
    }
}
