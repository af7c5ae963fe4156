using AlbeLix.Commands;
using AlbeLix.ViewModels;
using AbLanguage.Interface;
using AbLanguage.Model;
using CytaLin.Commons.Interfaces;
using Easy.MessageHub;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using WinPrivacyFix.Interfaces;
using WinPrivacyFix.Model.Enums;
using WinPrivacyFix.Model.Messages;
using WinPrivacyFix.Services;

namespace WinPrivacyFix.ViewModel.ViewModels
{
    public sealed class MainWindowViewModel : BaseViewModel
    {
        #region Fields
        readonly ICytaLin _log;
        readonly IMessageHub _messageHub;
        readonly ILanguage _language;
        readonly WinPrivacyService _winPrivacyService;

        MainWindowView _selectedView;
        bool _showLanguageComboBox;
        #endregion

        #region Properties
        public static bool IsDebug =>
#if DEBUG
            true;
#else
            false;
#endif

        public MainWindowView SelectedView
        {
            get => _selectedView;
            set => SetProperty(ref _selectedView, value);
        }

        public bool ShowLanguageComboBox
        {
            get => _showLanguageComboBox;
            private set => SetProperty(ref _showLanguageComboBox, value);
        }

        /// <summary>
        /// Attached to the value of the <see cref="LanguageComboBox"/>.
        /// </summary>
        public LanguageMeta SelectedLanguage
        {
            get => _language.SelectedLanguage;
            set => _language.SetLanguage(value)
                            .ContinueWith(lr =>
                                          {
                                              if (lr.Exception != null)
                                              {
                                                  _log?.Error($"Error changing language.", lr.Exception);
                                              }
                                          }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Attached to the ItemsSource of the <see cref="LanguageComboBox"/>.
        /// </summary>
        public IEnumerable<LanguageMeta> Languages => _language.Languages;

        public ICommand SelectViewCommand { get; }
        public ICommand CloseApplicationCommand { get; }
        #endregion

        #region Constructor
        public MainWindowViewModel(ICytaLin log,
                                   IMessageHub messageHub,
                                   ILanguage language, 
                                   WinPrivacyService winPrivacyService)
        {
            _log = log;
            _messageHub = messageHub;
            _language = language;
            _winPrivacyService = winPrivacyService;
            SelectViewCommand = new RelayCommandGeneric<MainWindowView>(v => SelectView(v));
            CloseApplicationCommand = new RelayCommand(CloseApplication);

            SubscribeToMessages();
        }

        void CloseApplication(object obj)
        {
            _messageHub.Publish(new CancelOneClickAndCloseApplication());
        }

        void SubscribeToMessages()
        {
            _messageHub.Subscribe<SelectMainWindowView>(msg =>
            {
                SelectView(msg.View);
            });

            _messageHub.Subscribe<ShowWindowsWarning>(_ =>
            {
                ShowLanguageComboBox = true;
            });
        }

        void SelectView(MainWindowView view)
        {
            SelectedView = view;
        }
        #endregion
    }
}
