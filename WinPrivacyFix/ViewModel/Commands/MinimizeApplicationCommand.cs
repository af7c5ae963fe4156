/*
 * Minimizes the main window. It is enabled only while that window is not already minimized, and
 * WPF re-checks this whenever CommandManager.RequerySuggested fires.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace WinPrivacyFix.ViewModel.Commands;

public sealed class MinimizeApplicationCommand : ICommand
{
    public void Execute(object? parameter)
    {
        Application.Current.MainWindow.WindowState = WindowState.Minimized;
    }

    public bool CanExecute(object? parameter)
    {
        return Application.Current.MainWindow?.WindowState != WindowState.Minimized;
    }

    public event EventHandler? CanExecuteChanged
    {
        add => CommandManager.RequerySuggested += value;
        remove => CommandManager.RequerySuggested -= value;
    }
}
