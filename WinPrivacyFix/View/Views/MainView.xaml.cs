using System.Windows;
using System.Windows.Controls;
using Autofac;
using WinPrivacyFix.ViewModel.ViewModels;

namespace WinPrivacyFix.View.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Loads the XAML and takes the view model from the app's container.
        /// </summary>
        public MainView()
        {
            InitializeComponent();
            DataContext = ((App)Application.Current).DiContainer.Resolve<MainViewModel>();
        }
    }
}
