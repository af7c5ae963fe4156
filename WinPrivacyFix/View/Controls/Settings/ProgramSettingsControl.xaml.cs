/*
 * WPF user control code-behind that adds nothing here beyond loading its XAML-defined layout in
 * the constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace WinPrivacyFix.View.Controls.Settings
{
    /// <summary>
    /// Interaktionslogik für ProgramSettingsControl.xaml
    /// </summary>
    public partial class ProgramSettingsControl : UserControl
    {
        public ProgramSettingsControl()
        {
            // Builds the elements declared in the XAML, so named elements are unset until this
            // call returns.
            InitializeComponent();
        }
    }
}
