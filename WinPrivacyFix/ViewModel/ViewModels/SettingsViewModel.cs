/*
 * Extends the shared settings base with the selected category and a BackgroundWatcher toggle. The
 * toggle stores the setting, registers or unregisters a task through TaskHelper, and saves.
 * Advertisement-funded builds keep the watcher off: the getter reports false, the setter publishes
 * ShowTipFeatureLimitationScreen, and the constructor clears any stored true. A category can be
 * selected through the command or through SelectSettingsCategory messages from the hub.
 */
using System.Windows.Input;
using AlbeLix.Commands;
using AlbeLix.Models;
using AlbeLix.ViewModels;
using AbGui;
using AbLanguage;
using CytaLin.Commons.Interfaces;
using Easy.MessageHub;
using WinPrivacyFix.Helpers;
using WinPrivacyFix.Model;
using WinPrivacyFix.Model.Enums;
using WinPrivacyFix.Model.Messages;
using WinPrivacyFix.Services;

namespace WinPrivacyFix.ViewModel.ViewModels;

/// <summary>
/// Presents the current settings set
/// </summary>
public class SettingsViewModel : AbDefault.ViewModel.ViewModels.Settings.SettingsViewModelBase
{
    private readonly AppSettings _appSettings;
    private readonly IMessageHub _messageHub;
    private readonly AppVersionService _appVersionService;

    private SettingsCategory _selectedCategory;
    public SettingsCategory SelectedCategory
    {
        get => _selectedCategory;
        set => SetProperty(ref _selectedCategory, value);
    }

    public bool BackgroundWatcher
    {
        // For the advertisement-funded build this reports false whatever is stored. Otherwise a
        // null settings object also reads as false.
        get => IsWebsiteVersion ? false : (_appSettings?.BackgroundWatcher ?? false);
        set
        {
            if (IsWebsiteVersion)
            {
                _messageHub.Publish(new ShowTipFeatureLimitationScreen());
                return;
            }

            // The order is: store the value, change the task registration, save, then notify; no
            // check skips the work when the value has not changed.
            _appSettings.BackgroundWatcher = value;

            if (value)
            {
                TaskHelper.RegisterTask(Logger);
            }
            else
            {
                TaskHelper.UnregisterTask(Logger);
            }

            _appSettings.Save();
            // Raised by hand because the setter does not go through SetProperty.
            InvokePropertyChanged(nameof(BackgroundWatcher));
        }
    }

    public ICommand SelectCategoryCommand { get; }

    /// <summary>
    /// Filled with the current variant's Windows number, and refreshed by LanguageChanged.
    /// </summary>
    public string AboutTitle => _appVersionService.GetTranslationForWindowsVersion("WinPrivacyFix.Settings.Category.About.Title");

    public bool IsWebsiteVersion => AppInformation.Purpose == Purpose.AdvertisementFunded;

    public SettingsViewModel(AppSettings settings, IMessageHub messageHub, string userEmail, AppVersionService appVersionService, AbDefault.Model.SettingsExportImportConfiguration? configuration = null)
        : base(AbDefault.AbstractApplication.AppInformation, settings, AbDefault.AbstractApplication.Log, AbDefault.AbstractApplication.Language, userEmail, configuration)
    {
        this._appSettings = settings;
        this._messageHub = messageHub;
        this._appVersionService = appVersionService;

        AbDefault.AbstractApplication.Language.LanguageChanged += LanguageChanged;

        // Makes the stored and registered state match the getter, which always reports false for
        // this build.
        if (IsWebsiteVersion && _appSettings.BackgroundWatcher)
        {
            _appSettings.BackgroundWatcher = false;
            _appSettings.Save();
            TaskHelper.UnregisterTask(Logger);
        }

        SelectCategoryCommand = new RelayCommandGeneric<SettingsCategory>((c) => SelectCategory(c));
        // Lets other parts of the app open a specific settings category by publishing a message.
        _messageHub.Subscribe<SelectSettingsCategory>( (msg) => SelectCategory(msg.Category) );
    }

    private void LanguageChanged(AbLanguage.Model.LanguageMeta newLanguage)
    {
        InvokePropertyChanged(nameof(AboutTitle));
    }

    private void SelectCategory(SettingsCategory category)
    {
        this.SelectedCategory = category;
    }
}
