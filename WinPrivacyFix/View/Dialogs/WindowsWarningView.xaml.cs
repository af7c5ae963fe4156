using System.Windows;
using System.Windows.Controls;
using Autofac;
using WinPrivacyFix.ViewModel.ViewModels.Controls;

namespace WinPrivacyFix.View.Dialogs;

/// <summary>
/// Created with new by the code that shows it, so it takes its view model from the app's container.
/// </summary>
public partial class WindowsWarningView : UserControl
{
    public WindowsWarningView()
    {
        InitializeComponent();
        DataContext = ((App)Application.Current).DiContainer.Resolve<WindowsWarningViewModel>();
    }
}
