/*
 * Turns message box parameters into bindable state: an icon template, a visibility for each
 * button, flags for the default button, and commands that raise ButtonClicked with a
 * MessageBoxResult. The constructor computes everything once. DontShowAgain is the only value that
 * can change afterwards, and callers read it once the dialog has closed.
 */
using System.Windows;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using WinPrivacyFix.Interfaces;
using WinPrivacyFix.Model;
using WinPrivacyFix.Model.Enums;

namespace WinPrivacyFix.ViewModel.ViewModels.Controls;

public sealed class GeneralMessageBoxViewModel : BaseViewModel, IAbMessageBoxResultCommand
{
    /// <summary>
    /// Takes the constructor's parameters except the resource provider, so callers such as
    /// AbMessageBoxDisplayer create instances without passing one.
    /// </summary>
    public delegate GeneralMessageBoxViewModel Factory(
        MessageBoxTexts texts,
        MessageBoxButton buttons = MessageBoxButton.OK,
        MessageBoxResult? defaultResult = null,
        MessageBoxType type = MessageBoxType.Neutral,
        string? customIconTemplateResKey = null,
        bool displayDontShowAgain = false,
        bool displayCloseButton = false);

    public MessageBoxTexts Texts { get; }

    public DataTemplate? IconTemplate { get; }

    public ICommand OkCommand { get; }

    public ICommand YesCommand { get; }

    public ICommand NoCommand { get; }

    public ICommand CancelCommand { get; }

    public ICommand CloseCommand { get; }

    public MessageBoxButton Buttons { get; }

    public MessageBoxResult? DefaultResult { get; }

    public Visibility OkVisibility { get; }

    public Visibility YesVisibility { get; }

    public Visibility NoVisibility { get; }

    public Visibility CancelVisibility { get; }

    public Visibility CloseVisibility { get; }

    public Visibility DontShowAgainVisibility { get; }

    public bool IsOkDefault { get; }

    public bool IsYesDefault { get; }

    public bool IsNoDefault { get; }

    public bool IsCancelDefault { get; }

    public bool DontShowAgain { get; set; }

#pragma warning disable CS0067

    public event ButtonClicked? ButtonClicked;

#pragma warning restore CS0067

    public GeneralMessageBoxViewModel(
        IAppResourceProvider appResourceProvider,
        MessageBoxTexts texts,
        MessageBoxButton buttons = MessageBoxButton.OK,
        MessageBoxResult? defaultResult = null,
        MessageBoxType type = MessageBoxType.Neutral,
        string? customIconTemplateResKey = null,
        bool displayDontShowAgain = false,
        bool displayCloseButton = false)
    {
        Texts = texts;
        Buttons = buttons;

        // A custom key takes priority over the type. Warning and Error share one icon. Neutral,
        // and any type not listed, leave IconTemplate null.
        if (customIconTemplateResKey != null)
        {
            IconTemplate = appResourceProvider.FindResource(customIconTemplateResKey) as DataTemplate;
        }
        else
        {
            switch (type)
            {
                case MessageBoxType.Info:
                    IconTemplate = appResourceProvider.TryFindResource("InfoCircleIcon") as DataTemplate;
                    break;
                case MessageBoxType.Warning:
                case MessageBoxType.Error:
                    IconTemplate = appResourceProvider.TryFindResource("WarningIcon") as DataTemplate;
                    break;
                case MessageBoxType.Confirmation:
                    IconTemplate = appResourceProvider.TryFindResource("ConfirmationIcon") as DataTemplate;
                    break;
            }
        }

        // Determine visibility of buttons
        OkVisibility = BoolToVisibility(buttons == MessageBoxButton.OK || buttons == MessageBoxButton.OKCancel);
        // The No button always shares the Yes button's visibility.
        YesVisibility = BoolToVisibility(buttons == MessageBoxButton.YesNo || buttons == MessageBoxButton.YesNoCancel);
        NoVisibility = YesVisibility;
        // The Close button replaces Cancel. Example: OKCancel with displayCloseButton shows OK and
        // Close, and collapses Cancel.
        CancelVisibility = BoolToVisibility(!displayCloseButton &&
                                            (buttons == MessageBoxButton.OKCancel ||
                                             buttons == MessageBoxButton.YesNoCancel));
        CloseVisibility = BoolToVisibility(displayCloseButton);
        DontShowAgainVisibility = BoolToVisibility(displayDontShowAgain);

        // Determine which button is the default button
        IsOkDefault = defaultResult.HasValue ? defaultResult == MessageBoxResult.OK : OkVisibility == Visibility.Visible;
        IsYesDefault = defaultResult.HasValue ? defaultResult == MessageBoxResult.Yes : YesVisibility == Visibility.Visible;
        IsNoDefault = defaultResult == MessageBoxResult.No;
        IsCancelDefault = defaultResult == MessageBoxResult.Cancel;

        // Create the commands to close the dialog
        OkCommand = new RelayCommand(o => ButtonClicked?.Invoke(this, new (MessageBoxResult.OK)));
        YesCommand = new RelayCommand(o => ButtonClicked?.Invoke(this, new (MessageBoxResult.Yes)));
        NoCommand = new RelayCommand(o => ButtonClicked?.Invoke(this, new (MessageBoxResult.No)));
        CancelCommand = new RelayCommand(o => ButtonClicked?.Invoke(this, new (MessageBoxResult.Cancel)));

        // Determine to which message box result will the click on the close button correspond
        MessageBoxResult closeResult;

        // Example: OK maps Close to OK, or to Cancel when the close button is displayed; YesNo
        // maps to No; YesNoCancel falls through to Cancel.
        switch (Buttons)
        {
            case MessageBoxButton.OK:
                closeResult = displayCloseButton ? MessageBoxResult.Cancel : MessageBoxResult.OK;
                break;

            case MessageBoxButton.OKCancel:
                closeResult = MessageBoxResult.Cancel;
                break;

            case MessageBoxButton.YesNo:
                closeResult = MessageBoxResult.No;
                break;

            default:
                closeResult = MessageBoxResult.Cancel;
                break;
        }

        // closeResult is computed once here and captured by the lambda, so later clicks always
        // report this value.
        CloseCommand = new RelayCommand(o => ButtonClicked?.Invoke(this, new (closeResult)));
    }

    private static Visibility BoolToVisibility(bool value)
    {
        return value ? Visibility.Visible : Visibility.Collapsed;
    }
}
