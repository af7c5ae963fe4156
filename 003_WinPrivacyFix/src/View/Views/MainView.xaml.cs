using System.Windows.Controls;

namespace WinPrivacyFix.View.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; this code-behind holds no logic of its own.
        /// </summary>
        public MainView()
        {
            InitializeComponent();
        }
    }
}
