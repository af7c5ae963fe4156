/*
 * Loads privacy action objects from WPAntiSpy, keeps the ones meant for the current Windows build,
 * and drives them from hub messages. Start creates the WPAntiSpy. When that reports
 * initialization, the handler filters its objects into ActionObjects and publishes
 * WinPrivacyServiceInitialized. A PerformOneClick message switches features on or off to match the
 * chosen level, and the results go out on the hub as restart flags and progress. Progress is the
 * share of default-feature objects that are already done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using CytaLin.Commons.Interfaces;
using Easy.MessageHub;
using WinPrivacyFix.Helpers;
using WinPrivacyFix.Model.Enums;
using WinPrivacyFix.Model.Messages;
using WinPrivacyFixLibrary;
using WinPrivacyFixLibrary.Enums;

namespace WinPrivacyFix.Services;

/// <summary>
/// The app calls Start once it listens for WinPrivacyServiceInitialized; message subscriptions are
/// set up earlier, in the constructor.
/// </summary>
public sealed class WinPrivacyService : IStartable
{
  private readonly ICytaLin _log;
  private readonly IMessageHub _messageHub;
  private readonly Dispatcher _dispatcher;

   /// <summary>
   /// A new one is created for each one-click run. The run checks it between steps, so a cancel
   /// takes effect after the object currently being switched.
   /// </summary>
   private CancellationTokenSource _cancellationTokenSource;
  /// <summary>
  /// True only while PerformOneClick runs. It decides whether a cancel request stops the run or
  /// closes the app.
  /// </summary>
  private bool _isOneClickRunning;
  private WPAntiSpy _antiSpy;

  #region Properties
  public List<ActionObject> ActionObjects { get; private set; } = new();
  #endregion

  public WinPrivacyService(ICytaLin log, IMessageHub messageHub, Dispatcher dispatcher)
  {
    _log = log;
    _messageHub = messageHub;
    _dispatcher = dispatcher;
    SubscribeToMessages();
  }

  public void Start()
  {
    try
    {
      _antiSpy = new WPAntiSpy();
      _log?.Info($"Loading {_antiSpy.ActionObjects.Count} action objects");
      _antiSpy.InitializationDone += (sender, e) =>
      {
        var filteredActions = new List<ActionObject>();
        // An object is kept when every bound it sets holds, where 0 means no bound. Example: on
        // build 19045, Min 17763 with Max 0 is kept, while Min 22000 with Max 0 is dropped.
        foreach (var ao in _antiSpy.ActionObjects)
          if (ao.MaxWindowsVersion != 0 && OSVersionInfo.BuildVersion <= ao.MaxWindowsVersion && ao.MinWindowsVersion != 0 && OSVersionInfo.BuildVersion >= ao.MinWindowsVersion
              || ao.MinWindowsVersion == 0 && ao.MaxWindowsVersion == 0
              || (ao.MaxWindowsVersion != 0 && OSVersionInfo.BuildVersion <= ao.MaxWindowsVersion && ao.MinWindowsVersion == 0)
              || (ao.MinWindowsVersion != 0 && OSVersionInfo.BuildVersion >= ao.MinWindowsVersion && ao.MaxWindowsVersion == 0))
            filteredActions.Add(ao);
        ActionObjects.AddRange(filteredActions);
        _log?.Info("WinPrivacyService initialized");
        _messageHub.Publish(new WinPrivacyServiceInitialized());
      };
    }
    catch (Exception ex)
    {
      _log?.Error("Error while initializing WinPrivacyService", ex);
    }
  }

  /// <summary>
  /// Counts the filtered objects whose feature is in DefaultFeatures and returns the done share as
  /// a rounded percentage. Example: 3 of 8 done gives 100/8*3 = 37.5, which rounds to 38. With no
  /// matching objects, the result is 0.
  /// </summary>
  public int CalculateProgress()
  {
    double numerator = 0;
    double denominator = 0;

    foreach (var ao in ActionObjects.Where(x => _antiSpy.DefaultFeatures.Contains(x.Feature)))
    {
      if (ao.IsSet().status == WPState.StatusType.done)
        numerator++;

      denominator++;
    }

    if (denominator == 0)
      return 0;

    return (int)Math.Round(100.0 / denominator * numerator);
  }

  #region Private Methods
  private void SubscribeToMessages()
  {
    _messageHub.Subscribe<PerformOneClick>(PerformOneClick);
    _messageHub.Subscribe<ActionObjectChanged>(_ => UpdateProgress());
    _messageHub.Subscribe<CancelOneClickAndCloseApplication>(_ => CancelOneClickAndCloseApplication());
  }


  /// <summary>
  /// Cancels only while a run is active. Otherwise it closes the app through the dispatcher, which
  /// runs the command on the dispatcher's thread.
  /// </summary>
  private void CancelOneClickAndCloseApplication()
  {
    if (_cancellationTokenSource != null && _isOneClickRunning)
      _cancellationTokenSource.Cancel();
    else
      _dispatcher.Invoke(() => CommandHelper.CloseApplication.Execute(null));
  }

  private void PerformOneClick(PerformOneClick msg)
  {
    try
    {
      _isOneClickRunning = true;
      _cancellationTokenSource = new CancellationTokenSource();
      List<WPAntiSpy.Feature> optimizeFeatures = null;

      _log?.Info($"One-click level {msg.Level} is starting ...");
      switch (msg.Level)
      {
        case OneClickOptimizationLevel.Default:
          optimizeFeatures = _antiSpy.DefaultFeatures;
          break;
        case OneClickOptimizationLevel.Advanced:
          optimizeFeatures = _antiSpy.ParanoidFeatures;
          break;
        case OneClickOptimizationLevel.Standard:
        default:
          optimizeFeatures = _antiSpy.WindowsDefault;
          break;
      }

      bool erroredOptimizing = false;
      bool erroredGrantingAccess = false;

      // Walks only the ActionObjects that the version filter kept for this Windows build.
      foreach (var ao in ActionObjects)
      {
        if (_cancellationTokenSource.IsCancellationRequested)
          break;

        if (ao.Category == CategoryType.Uncategorized)
          continue;

        var state = ao.IsSet();
        if (state.status == WPState.StatusType.errored_optimizing)
          erroredOptimizing = true;

        if (state.status == WPState.StatusType.errored_gaining_access)
          erroredGrantingAccess = true;

        // An object already in an error state is left as it is; its error only shows up in the
        // summary log.
        if (state.status == WPState.StatusType.errored_gaining_access || state.status == WPState.StatusType.errored_optimizing)
          continue;

        foreach (var paranoidFeature in _antiSpy.ParanoidFeatures)
        {
          if (_cancellationTokenSource.IsCancellationRequested)
            break;

          if (ao.Feature != paranoidFeature)
            continue;

          bool enabled = false;
          foreach (var defaultFeature in optimizeFeatures)
          {
            if (_cancellationTokenSource.IsCancellationRequested)
              break;

            if (defaultFeature != paranoidFeature)
              continue;

            enabled = true;
            if (state.status != WPState.StatusType.todo)
              continue;

            _log?.Info($"Setting '{ao.Name}' on");
            var res = ao.SetOn();
            // A restart flag is published only after a switch that did not error, so listeners
            // learn whether this feature now needs a reboot.
            if (res.status != WPState.StatusType.errored_optimizing && res.status != WPState.StatusType.errored_gaining_access)
              _messageHub.Publish(new SetNeedsRestartToActionObject(ao.Feature, ao.NeedReboot()));

            if (res.status == WPState.StatusType.errored_optimizing)
              erroredOptimizing = true;

            if (res.status == WPState.StatusType.errored_gaining_access)
            {
              erroredGrantingAccess = true;
              break;
            }
            break;
          }

          if (enabled || state.status != WPState.StatusType.done)
            break;
          _log?.Info($"Setting '{ao.Name}' off");
          {
            var res = ao.SetOff();
            if (res.status != WPState.StatusType.errored_optimizing && res.status != WPState.StatusType.errored_gaining_access)
              _messageHub.Publish(new SetNeedsRestartToActionObject(ao.Feature, ao.NeedReboot()));

            if (res.status == WPState.StatusType.errored_optimizing)
              erroredOptimizing = true;

            if (res.status == WPState.StatusType.errored_gaining_access)
            {
              erroredGrantingAccess = true;
              break;
            }
            break;
          }
        }
      }
      if (erroredGrantingAccess || erroredOptimizing)
      {
        string errorStrings = (erroredGrantingAccess ? "got access violation error" : "") + (erroredOptimizing ? "got error during optimization" : "");
        _log?.Error($"Error while performing one click optimization:{errorStrings}");
      }

      UpdateProgress();
      _log?.Info("One click optimization finished");
    }
    catch (Exception ex)
    {
      _log?.Error("Error while one click optimization", ex);
    }
    finally
    {
      // Runs even after an exception, so listeners always learn that the run ended.
      _messageHub.Publish(new OneClickOptimizationFinished());
      // Cleared before the check below, so that the cancel path closes the app instead of
      // cancelling again.
      _isOneClickRunning = false;

      // Only CancelOneClickAndCloseApplication cancels this token, so the app is closed now that
      // the run is over.
      if (_cancellationTokenSource.IsCancellationRequested)
        CancelOneClickAndCloseApplication();
    }
  }


  /// <summary>
  /// Recomputes progress from the current action states and publishes it. It is called on each
  /// ActionObjectChanged message and at the end of a one-click run.
  /// </summary>
  private void UpdateProgress()
  {
    _log?.Info("Updating progress...");
    int percentage = CalculateProgress();
    _messageHub.Publish(new ProgressChanged(percentage));
  }
  #endregion
}
