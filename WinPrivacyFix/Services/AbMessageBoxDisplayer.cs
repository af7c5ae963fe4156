/*
 * Shows the app's message boxes through the AbMessageBox dialog host. ShowMessageBox builds a
 * GeneralMessageBoxViewModel with the injected factory and sets it as the DataContext of a new
 * GeneralMessageBoxControl. It then awaits the dialog and returns the result together with the
 * view model's DontShowAgain flag. ShowCustomMessageBox shows a control the caller supplies,
 * framed with a border style taken from the application resources.
 */
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WinPrivacyFix.Interfaces;
using WinPrivacyFix.Model;
using WinPrivacyFix.Model.Enums;
using WinPrivacyFix.View.Controls;
using WinPrivacyFix.ViewModel.ViewModels.Controls;
using AbGui.Controls.Dialogs.AbMessageBox;

namespace WinPrivacyFix.Services;

[ExcludeFromCodeCoverage]
public sealed class AbMessageBoxDisplayer : IMessageBoxDisplayer
{
    private readonly GeneralMessageBoxViewModel.Factory _msgBoxFactory;

    public AbMessageBoxDisplayer(GeneralMessageBoxViewModel.Factory msgBoxFactory)
    {
        _msgBoxFactory = msgBoxFactory;
    }

    public async Task<(MessageBoxResult messageBoxResult, bool dontShowAgain)> ShowMessageBox(
        MessageBoxTexts texts,
        MessageBoxButton buttons,
        MessageBoxResult? defaultResult,
        MessageBoxType type,
        string customIconTemplateResKey,
        bool displayDontShowAgain = false,
        bool displayCloseButton = false)
    {
        var vm = _msgBoxFactory(texts, buttons, defaultResult, type, customIconTemplateResKey, displayDontShowAgain, displayCloseButton);
        var view = new GeneralMessageBoxControl { DataContext = vm };

        var result = await AbMessageBox.ShowInternalAsync(view, onlyPassedUserControl: true);

        // DontShowAgain is read only after the await, so it holds the checkbox state at the moment
        // the dialog closed.
        return (result, vm.DontShowAgain);
    }

    public async Task ShowCustomMessageBox(UserControl userControl)
    {
        // TryFindResource gives null for a missing key, and `as` gives null for a non-Style value,
        // so style may be null here.
        var style = Application.Current.TryFindResource("AbMessageBoxCustomBorderStyle") as Style;
        await AbMessageBox.ShowInternalAsync(userControl, customBorderStyle: style, onlyPassedUserControl: true);
    }
}
