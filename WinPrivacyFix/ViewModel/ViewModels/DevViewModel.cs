/*
 * Lets a developer try out message boxes by choosing a message resource, a box type, an icon,
 * cancel options and whether ShowDSA is on. The command runs ShowCustomMessageBox, which chooses
 * between three paths. Confirmations go through AskUserToConfirmFromResource. Two fixed messages
 * publish ShowWindowsWarning under a temporarily swapped app version. Everything else goes through
 * ShowAlertFromResource. Results are echoed in a second alert. TextStyles lists named TextBlock
 * styles taken from application resources.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.ViewModels;
using Easy.MessageHub;
using WinPrivacyFix.Interfaces;
using WinPrivacyFix.Model.Enums;
using WinPrivacyFix.Model.Messages;
using WinPrivacyFix.Services;
using static WinPrivacyFix.Helpers.MessageBoxServiceExtensions;

namespace WinPrivacyFix.ViewModel.ViewModels
{
    internal sealed class DevViewModel : BaseViewModel
    {
        #region Fields
        readonly IMessageHub _messageHub;
        readonly IMessageBoxService _messageBoxService;
        readonly AppVersionService _appVersionService;

        string _selectedMsgBoxMessage;
        MessageBoxType _selectedMsgBoxType;
        string _selectedMessageBoxIcon;
        #endregion

        #region Properties
        public string SelectedMessageBoxMessage
        {
            get => _selectedMsgBoxMessage;
            set => SetProperty(ref _selectedMsgBoxMessage, value);
        }
        public MessageBoxType SelectedMessageBoxType
        {
            get => _selectedMsgBoxType;
            set => SetProperty(ref _selectedMsgBoxType, value);
        }
        public string SelectedMessageBoxIcon
        {
            get => _selectedMessageBoxIcon;
            set => SetProperty(ref _selectedMessageBoxIcon, value);
        }

        /// <summary>
        /// Both options reach the message box service only as delegates, so the service reads their
        /// current values whenever it invokes them.
        /// </summary>
        internal bool TestOption { get; set; }
        internal bool TestOptionDSA { get; set; }
        
        public bool ShowDSA { get; set; }
        public MessageBoxCancelOptions MsgBoxCancelOptions { get; set; }

        public ICommand ShowCustomMessageBoxCommand { get; }

        public readonly struct StyleInfo
        {
            public StyleInfo(string name, Style style)
            {
                Name = name;
                Style = style;
            }

            public string Name { get; }
            public Style Style { get; }
        }

        /// <summary>
        /// The LINQ Select is deferred, so FindResource runs again each time TextStyles is
        /// enumerated. FindResource throws when a "TextBlock.&lt;name&gt;.Style" key is missing. A
        /// resource that is not a Style yields a null Style.
        /// </summary>
        public IEnumerable<StyleInfo> TextStyles { get; } =
            new[] { "Title", "Title2", "Headline", "Normal", "Normal.Bold", "SubTitle", "ItemCount", "Popup", "ToggleSwitch", "ToggleSwitch.Caption", "Badge", "Button.Small" }
                .Select(s => new StyleInfo(s, Application.Current.FindResource($"TextBlock.{s}.Style") as Style));
        #endregion

        #region Constructor
        public DevViewModel(IMessageHub messageHub, IMessageBoxService msgBoxService, AppVersionService appVersionService)
        {
            _messageHub = messageHub;
            _messageBoxService = msgBoxService;
            _appVersionService = appVersionService;
            // The command can execute only while SelectedMessageBoxMessage has non-whitespace
            // text, so the Equals calls below never see null.
            ShowCustomMessageBoxCommand =
                new RelayCommand(async _ => await ShowCustomMessageBox(),
                                 _ => !string.IsNullOrWhiteSpace(SelectedMessageBoxMessage));
        }
        #endregion

        #region Methods
        async Task ShowCustomMessageBox()
        {
            // The literal "<null>" selection stands for no icon and is passed on as null.
            var buttonImage = SelectedMessageBoxIcon != "<null>" ? SelectedMessageBoxIcon : null;

            if (SelectedMessageBoxType == MessageBoxType.Confirmation)
            {
                bool? result;
                // With ShowDSA on, delegates reading TestOption and TestOptionDSA are passed;
                // otherwise both are null. The message key gets a leading dot in both branches,
                // and "Arg0" is passed as an extra argument.
                if (ShowDSA)
                {
                    result = await _messageBoxService.AskUserToConfirmFromResource($".{SelectedMessageBoxMessage}",
                                                                                   MsgBoxCancelOptions,
                                                                                   () => TestOption,
                                                                                   () => TestOptionDSA,
                                                                                   SelectedMessageBoxType,
                                                                                   buttonImage,
                                                                                   "Arg0");
                }
                else
                {
                    result = await _messageBoxService.AskUserToConfirmFromResource($".{SelectedMessageBoxMessage}",
                                                                                   MsgBoxCancelOptions,
                                                                                   null, 
                                                                                   null, 
                                                                                   SelectedMessageBoxType,
                                                                                   buttonImage, 
                                                                                   "Arg0");
                }

                // The nullable result is shown in a plain alert, so a null result prints as
                // "Result: ".
                await _messageBoxService.ShowAlert("Message Box Result", $"Result: {result}");

                return;
            }

            // "Windows 10 detected!" switches the version to Win11, and "Windows 11 detected!"
            // switches it to Win10, only around the ShowWindowsWarning publish. The saved
            // AppVersionService.Version is set back right after the publish call.
            if (SelectedMessageBoxMessage.Equals("Windows 10 detected!"))
            {
                var v = AppVersionService.Version;

                _appVersionService.SetVersion(WinPrivacyFixVersion.Win11);
                _messageHub.Publish(new ShowWindowsWarning());
                _appVersionService.SetVersion(v);

                return;
            }
            if (SelectedMessageBoxMessage.Equals("Windows 11 detected!"))
            {
                var v = AppVersionService.Version;
                _appVersionService.SetVersion(WinPrivacyFixVersion.Win10);
                _messageHub.Publish(new ShowWindowsWarning());
                _appVersionService.SetVersion(v);

                return;
            }

            // Here only TestOptionDSA is offered, and only with ShowDSA on. TestOption is not used
            // on this path.
            Task<bool?> ShowMessageBox() =>
                _messageBoxService.ShowAlertFromResource($".{SelectedMessageBoxMessage}",
                                                         SelectedMessageBoxType,
                                                         buttonImage,
                                                         ShowDSA ? () => TestOptionDSA : null,
                                                         MsgBoxCancelOptions,
                                                         "Arg0");

            var r = await ShowMessageBox();

            // The result alert is skipped only when ShowDSA is off and MsgBoxCancelOptions is
            // None.
            if (!ShowDSA && MsgBoxCancelOptions == MessageBoxCancelOptions.None) return;

            await _messageBoxService.ShowAlert("Message Box Result", $"Result: {r}");
        }
        #endregion
    }
}
