/*
 * Dialog view model that offers a one-click optimization at a chosen level, or lets the user skip
 * it. Skipping raises ButtonClicked with Cancel. Optimizing publishes PerformOneClick on a
 * background thread and then raises OK. While IsOptimizing is true, both commands report that they
 * cannot execute. The advertisement-funded build accepts only the Safe level; any other level
 * publishes ShowTipFeatureLimitationScreen and leaves the dialog open.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.Models;
using AlbeLix.ViewModels;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using CytaLin.Commons.Interfaces;
using Easy.MessageHub;
using WinPrivacyFix.Model.Enums;
using WinPrivacyFix.Model.Messages;

namespace WinPrivacyFix.ViewModel.ViewModels.Controls;

public sealed class OneClickOptimizationViewModel : BaseViewModel, IAbMessageBoxResultCommand
{
    private readonly ICytaLin _log;
    private readonly IMessageHub _messageHub;
    private readonly AppInformation _appInformation;
    private bool _isOptimizing;

    public bool IsOptimizing
    {
        get => _isOptimizing;
        set
        {
            // InvalidateRequerySuggested makes WPF re-evaluate CanExecute, so the buttons update
            // as soon as the flag changes.
            if (SetProperty(ref _isOptimizing, value))
            {
                CommandManager.InvalidateRequerySuggested();
            }
        }
    }

    public event ButtonClicked? ButtonClicked;

    public bool IsWebsiteVersion => _appInformation.Purpose == Purpose.AdvertisementFunded;

    public ICommand OptimizeNowCommand { get; }
    public ICommand SkipOptimizationCommand { get; }

    public OneClickOptimizationViewModel(ICytaLin log, IMessageHub messageHub, AppInformation appInformation)
    {
        _log = log;
        _messageHub = messageHub;
        this._appInformation = appInformation;

        OptimizeNowCommand = new RelayCommandGeneric<OneClickOptimizationLevel>(async (l) => await OptimizeNow(l), (_) => !IsOptimizing);
        SkipOptimizationCommand = new RelayCommand((_) => ButtonClicked?.Invoke(this, new(MessageBoxResult.Cancel)), (_) => !IsOptimizing);
    }


    #region Command Implementations

    private async Task OptimizeNow(OneClickOptimizationLevel level)
    {
        _log?.Info($"[CMD] Click on 1-click optimize button with level '{level}'");

        // Returns before IsOptimizing is set and before ButtonClicked is raised, so the dialog
        // stays open.
        if (IsWebsiteVersion && level != OneClickOptimizationLevel.Safe)
        {
            _messageHub.Publish(new ShowTipFeatureLimitationScreen());
            return;
        }

        // Disable the UI and cursor
        this.IsOptimizing = true;
        Mouse.OverrideCursor = Cursors.AppStarting;

        try
        {
            // Publish runs on a thread-pool thread, and the await ends when Publish returns.
            await Task.Run(() =>
            {
                _messageHub.Publish(new PerformOneClick(level));
            });
        }
        catch (OperationCanceledException)
        {
            _log?.Info($"1-click optimization was cancelled");
        }
        finally
        {
            // Re-enable the UI
            this.IsOptimizing = false;
            Mouse.OverrideCursor = null;
        }


        // This runs after a completed or cancelled run; any other exception propagates after the
        // finally block, and this line is skipped.
        this.ButtonClicked?.Invoke(this, new(MessageBoxResult.OK));
    }

    #endregion
}
