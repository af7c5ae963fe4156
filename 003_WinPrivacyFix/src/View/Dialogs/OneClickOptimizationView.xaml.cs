using System.Windows.Controls;

namespace WinPrivacyFix.View.Dialogs;

public partial class OneClickOptimizationView : UserControl
{
    public OneClickOptimizationView()
    {
        InitializeComponent();
    }
}
