using System.Windows.Controls;

namespace WinPrivacyFix.View.Views
{
    /// <summary>
    /// Interaction logic for DevView.xaml
    /// </summary>
    public partial class DevView : UserControl
    {
        /// <summary>
        /// Only loads the XAML, which holds the msgBoxType combo box.
        /// </summary>
        public DevView()
        {
            InitializeComponent();
        }
    }
}
