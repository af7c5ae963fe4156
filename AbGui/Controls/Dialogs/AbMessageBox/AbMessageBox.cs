/*
 * Shows a user control as a modal dialog and turns its outcome into a task. The window is built
 * and shown through the dispatcher, and this waits for the main window to load if it has not yet.
 * When the control's DataContext implements IAbMessageBoxResultCommand, raising ButtonClicked sets
 * the result and closes the window; any other way of closing yields Cancel.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;

namespace AbGui.Controls.Dialogs.AbMessageBox
{
    public static class AbMessageBox
    {
        /// <summary>
        /// Shows the control in a modal window owned by the main window, once that is loaded. The task
        /// completes with the result the control's DataContext reports through ButtonClicked, or with
        /// Cancel when the window is closed otherwise.
        /// </summary>
        /// <param name="onlyPassedUserControl">Show the control in a plain tool window frame.</param>
        public static Task<MessageBoxResult> ShowInternalAsync(UserControl userControl, Style customBorderStyle = null, bool onlyPassedUserControl = false)
        {
            var completion = new TaskCompletionSource<MessageBoxResult>();
            var owner = Application.Current.MainWindow;

            void Show()
            {
                var window = new Window
                {
                    Owner = owner,
                    Content = customBorderStyle == null ? userControl : new Border { Style = customBorderStyle, Child = userControl },
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner,
                    Title = owner?.Title,
                    WindowStyle = onlyPassedUserControl ? WindowStyle.ToolWindow : WindowStyle.SingleBorderWindow,
                    ResizeMode = ResizeMode.NoResize,
                    ShowInTaskbar = false
                };
                // Stays Cancel when the window is closed by its close box or otherwise without a
                // button event.
                var result = MessageBoxResult.Cancel;
                var command = userControl.DataContext as IAbMessageBoxResultCommand;
                ButtonClicked onButtonClicked = (_, e) =>
                {
                    result = e.Result;
                    window.Close();
                };
                if (command != null)
                    command.ButtonClicked += onButtonClicked;
                window.Closed += (_, _) =>
                {
                    // Unsubscribing keeps a reused DataContext from firing into a window that is
                    // already closed.
                    if (command != null)
                        command.ButtonClicked -= onButtonClicked;
                    // Closed is the single place the task completes, so the awaiting caller
                    // resumes with whatever result was last set.
                    completion.TrySetResult(result);
                };
                // ShowDialog blocks inside this dispatcher callback rather than in the caller,
                // because Show only ever runs through BeginInvoke.
                window.ShowDialog();
            }

            // Without an owner, the window is centred on the screen and gets no title.
            if (owner == null || owner.IsLoaded)
            {
                Application.Current.Dispatcher.BeginInvoke(Show);
            }
            else
            {
                RoutedEventHandler onLoaded = null;
                onLoaded = (_, _) =>
                {
                    // The handler removes itself, so Show runs only on the first Loaded event.
                    owner.Loaded -= onLoaded;
                    owner.Dispatcher.BeginInvoke(Show);
                };
                owner.Loaded += onLoaded;
            }

            return completion.Task;
        }
    }
}
