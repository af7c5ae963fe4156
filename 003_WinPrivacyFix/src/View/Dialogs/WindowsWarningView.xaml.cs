using System.Windows.Controls;

namespace WinPrivacyFix.View.Dialogs;

public partial class WindowsWarningView : UserControl
{
    public WindowsWarningView()
    {
        InitializeComponent();
    }
}
