using System.Windows.Controls;

namespace WinPrivacyFix.View.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// Only loads the XAML; this code-behind holds no logic of its own.
        /// </summary>
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
