/*
 * Moves keyboard focus to the default button in ButtonPanel each time the control becomes visible.
 */
using Easy.MessageHub;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows;
using System.Linq;

namespace WinPrivacyFix.View.Controls;

public partial class GeneralMessageBoxControl : UserControl
{
    public GeneralMessageBoxControl()
    {
        InitializeComponent();
        IsVisibleChanged += async (s, e) => await OnVisibleChanged((bool)e.NewValue);
    }

    private async Task OnVisibleChanged(bool isVisible)
    {
        if (isVisible)
        {
            // Yields briefly so the buttons can finish becoming visible before focus is requested.
            await Task.Delay(1);
            // If no button has IsDefault set, no button is focused.
            ButtonPanel.Children.OfType<Button>().FirstOrDefault(b => b.IsDefault)?.Focus();
        }
    }
}
