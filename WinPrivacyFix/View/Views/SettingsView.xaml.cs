using System.Windows;
using System.Windows.Controls;
using Autofac;
using WinPrivacyFix.ViewModel.ViewModels;

namespace WinPrivacyFix.View.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// Loads the XAML and takes the view model from the app's container.
        /// </summary>
        public SettingsView()
        {
            InitializeComponent();
            DataContext = ((App)Application.Current).DiContainer.Resolve<SettingsViewModel>();
        }
    }
}
