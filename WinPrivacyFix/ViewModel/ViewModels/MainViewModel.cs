/*
 * Backs the main view. It builds one ActionObjectViewModel per ActionObject in WinPrivacyService
 * and exposes them through one collection view that groups, sorts and filters them. It also keeps
 * a progress percentage with a translated description. Progress starts from CalculateProgress and
 * then follows ProgressChanged messages, and language changes rebuild the description and
 * SubTitle. The one-click optimization view is shown on first start and whenever
 * ShowOneClickCommand runs.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.Helper;
using AlbeLix.ViewModels;
using AbLanguage.Interface;
using AlbeLix.Models;
using CytaLin.Commons.Interfaces;
using Easy.MessageHub;
using WinPrivacyFix.Helpers;
using WinPrivacyFix.Interfaces;
using WinPrivacyFix.Logic;
using WinPrivacyFix.Model;
using WinPrivacyFix.Model.Messages;
using WinPrivacyFix.Services;
using WinPrivacyFix.View.Dialogs;
using WinPrivacyFixLibrary;
using static WinPrivacyFix.Helpers.SystemCheck;

namespace WinPrivacyFix.ViewModel.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
        #region Fields
        readonly ICytaLin _log;
        readonly IMessageHub _messageHub;
        readonly IMessageBoxDisplayer _messageBoxDisplayer;
        readonly ILanguage _language;
        readonly AppInformation _appInformation;
        readonly AppSettings _appSettings;
        readonly AppVersionService _appVersionService;
        readonly WinPrivacyService _winPrivacyService;
        /// <summary>
        /// Model used to positively refresh a <see cref="CollectionViewGroup"/> of <see cref="ActionObjectViewModel"/>s.
        /// </summary>
        readonly ObservableCollection<ActionObjectViewModel> _actionObjectViewModels = new();
        readonly ActionObjectViewModel.Factory _actionObjectFactory;

        string _dataProtectionText = "";
        int _progress;
        string _filterText;
        #endregion

        #region Properties
        public string DataProtectionText
        {
            get => _dataProtectionText;
            set => SetProperty(ref _dataProtectionText, value);
        }

        public string FilterText
        {
            get => _filterText;
            set
            {
                // Refresh re-runs ApplyFilter over all items, but only when the text actually
                // changed. This needs ActionObjectCollectionView, which InitializeViewModels
                // creates in the constructor.
                if (SetProperty(ref _filterText, value))
                    ActionObjectCollectionView.Refresh();
            }
        }

        public int Progress
        {
            get => _progress;
            set
            {
                if (SetProperty(ref _progress, value))
                    UpdateDataProtectionText();
            }
        }
        /// <summary>
        /// This object is not used for <see cref="Binding"/>s, but is observed by a <see cref="BindingNotifier"/>.
        /// </summary>
        public object RecommendationStateChangedNotifier { get; }

        /// <summary>
        /// SubTitle is translated on every read, so LanguageChanged raises its notification by
        /// hand.
        /// </summary>
        public string SubTitle => _appVersionService.GetTranslationForWindowsVersion("WinPrivacyFix.MainView.PrivacyLevel.SubTitle", false);
        public ICollectionView ActionObjectCollectionView { get; private set; }

        public bool IsWebsiteVersion => _appInformation.Purpose == Purpose.WebsiteVersion;

        #region Commands
        public ICommand ShowOneClickCommand { get; }
        #endregion
        #endregion

        #region Constructor
        public MainViewModel(ICytaLin log,
                             IMessageHub messageHub,
                             IMessageBoxDisplayer messageBoxDisplayer,
                             ILanguage language,
                             AppInformation appInformation,
                             AppSettings appSettings,
                             AppVersionService appVersionService,
                             WinPrivacyService winPrivacyService,
                             ActionObjectViewModel.Factory actionObjectFactory)
        {
            _log = log;
            _messageHub = messageHub;
            _messageBoxDisplayer = messageBoxDisplayer;
            _language = language;
            _appInformation = appInformation;
            _appSettings = appSettings;
            _appVersionService = appVersionService;
            _winPrivacyService = winPrivacyService;
            _actionObjectFactory = actionObjectFactory;

            _language.LanguageChanged += LanguageChanged;

            InitializeViewModels();

            Progress = _winPrivacyService.CalculateProgress();
            // A progress of 0 equals the field's default and raises no change, so the text is
            // built here as well.
            UpdateDataProtectionText();

            ShowOneClickCommand = new RelayCommand(ShowOneClick);

            SubscribeToMessages();
        }

        bool ApplyFilter(object obj)
        {
            // A blank filter shows everything. Otherwise an item passes when its Title or
            // ToolTipDescription contains the text, ignoring case under the current culture.
            // Objects that are not ActionObjectViewModels are hidden.
            if (string.IsNullOrWhiteSpace(FilterText)) return true;

            return obj is ActionObjectViewModel actionObjectViewModel &&
                   (actionObjectViewModel.Title.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) ||
                    actionObjectViewModel.ToolTipDescription.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase));
        }

        void LanguageChanged(AbLanguage.Model.LanguageMeta newLanguage)
        {
            UpdateDataProtectionText();
            InvokePropertyChanged(nameof(SubTitle));
        }

        void SubscribeToMessages()
        {
            _messageHub.Subscribe<ProgressChanged>(ProgressChanged);
        }

        void ProgressChanged(ProgressChanged msg)
        {
            Progress = msg.Progress;
            // This notification is raised on every ProgressChanged message, even when Progress
            // itself did not change.
            InvokePropertyChanged(nameof(RecommendationStateChangedNotifier));
        }

        /// <summary>
        /// Initializes <see cref="ActionObjectViewModel"/>s.
        /// </summary>
        void InitializeViewModels()
        {
            foreach (var actionObject in _winPrivacyService.ActionObjects)
            {
                _actionObjectViewModels.Add(_actionObjectFactory(actionObject));
            }

            // initialize CollectionViewSource and GroupDescription
            var sortIndices = new[] { 4, 3, 0, 2, 6, 5, 1 };
            // For an ObservableCollection the default view is a ListCollectionView, which the
            // CustomSort cast below relies on. The same default view is shared by every binding to
            // this collection.
            ActionObjectCollectionView = CollectionViewSource.GetDefaultView(_actionObjectViewModels);
            ActionObjectCollectionView.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
            // add the sort order for every collection using the custom RelayCompararer class in the helpers folder:
            ((ListCollectionView) ActionObjectCollectionView).CustomSort = new RelayComparer<ActionObjectViewModel>((x, y) =>
            {
                // sortIndices maps the numeric Category value to a rank. For example, category 2
                // gets rank 0 and category 0 gets rank 4, so category 2 sorts first. Category
                // values must lie between 0 and 6.
                var xIndex = sortIndices[(int) x.Category];
                var yIndex = sortIndices[(int) y.Category];

                // Within the same rank, items are ordered by Title, ignoring case under the
                // current culture.
                return xIndex != yIndex
                    ? xIndex.CompareTo(yIndex)
                    : string.Compare(x.Title, y.Title, StringComparison.CurrentCultureIgnoreCase);
            });
            ActionObjectCollectionView.Filter += ApplyFilter;

            // Show one-click on first start.
            if (_appSettings.IsFirstStart)
            {
                _log?.Info($"Showing 1-Click optimization view for first start");

                _messageBoxDisplayer.ShowCustomMessageBox(new OneClickOptimizationView());

                // The flag is cleared and saved right after the view is shown, so later starts
                // skip it.
                _appSettings.IsFirstStart = false;
                _appSettings.Save();
            }
        }
        #endregion

        #region Methods
        void UpdateDataProtectionText()
        {
            // Reads _progress directly. For example, 42 gives "<PercentDescription1> 42 %
            // <PercentDescription2>", while 100 or more uses PercentDescription3 alone.
            if (_progress < 100)
                DataProtectionText = $"{_language.GetTranslation("WindowsPrivacy.PercentDescription1")} {_progress} % " +
                                     $"{_language.GetTranslation("WindowsPrivacy.PercentDescription2")}";
            else
                DataProtectionText = $"{_language.GetTranslation("WindowsPrivacy.PercentDescription3")}";
        }

        void ShowOneClick(object o)
        {
            _log?.Info($"[CMD] Show 1-Click optimization");

            // The same view as on first start, shown on demand whatever IsFirstStart holds.
            _messageBoxDisplayer.ShowCustomMessageBox(new OneClickOptimizationView());
        }
        #endregion
    }
}
