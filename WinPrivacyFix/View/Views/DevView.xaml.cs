using System.Windows;
using System.Windows.Controls;
using Autofac;
using WinPrivacyFix.ViewModel.ViewModels;

namespace WinPrivacyFix.View.Views
{
    /// <summary>
    /// Interaction logic for DevView.xaml
    /// </summary>
    public partial class DevView : UserControl
    {
        /// <summary>
        /// Loads the XAML and takes the view model from the app's container.
        /// </summary>
        public DevView()
        {
            InitializeComponent();
            DataContext = ((App)Application.Current).DiContainer.Resolve<DevViewModel>();
        }
    }
}
