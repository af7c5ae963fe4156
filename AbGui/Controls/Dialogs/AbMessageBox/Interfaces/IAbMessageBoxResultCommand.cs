using System;
using System.Windows;

namespace AbGui.Controls.Dialogs.AbMessageBox.Interfaces
{
    public delegate void ButtonClicked(object sender, ButtonClickedEventArgs e);

    public sealed class ButtonClickedEventArgs : EventArgs
    {
        public MessageBoxResult Result { get; }

        public ButtonClickedEventArgs(MessageBoxResult result)
        {
            Result = result;
        }
    }

    /// <summary>
    /// Implemented by the DataContext of a control shown in an AbMessageBox; ButtonClicked closes the
    /// box with its result.
    /// </summary>
    public interface IAbMessageBoxResultCommand
    {
        event ButtonClicked ButtonClicked;
    }
}
