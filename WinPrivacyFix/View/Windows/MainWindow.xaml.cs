/*
 * The main window gets its view model from the App's DiContainer, which must be built before the
 * window is created.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Autofac;
using WinPrivacyFix.ViewModel.ViewModels;

namespace WinPrivacyFix.View.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = ((App)Application.Current).DiContainer.Resolve<MainWindowViewModel>();
        }

        /// <summary>
        /// Re-evaluates command CanExecute after the window is minimized, maximized or restored.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
