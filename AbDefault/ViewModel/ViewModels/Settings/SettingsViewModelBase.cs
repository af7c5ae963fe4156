/*
 * Base for settings view models: it stores the app information and logger for derived classes and
 * inherits property change notification from BaseViewModel.
 */
using AbDefault.Model;
using AbLanguage.Interface;
using AlbeLix.Interfaces;
using AlbeLix.Models;
using AlbeLix.ViewModels;
using CytaLin.Commons.Interfaces;

namespace AbDefault.ViewModel.ViewModels.Settings
{
    /// <summary>
    /// Base of an application's settings view model.
    /// </summary>
    public abstract class SettingsViewModelBase : BaseViewModel
    {
        public AppInformation AppInformation { get; }

        public ICytaLin Logger { get; }

        protected SettingsViewModelBase(AppInformation appInformation, ISettings settings, ICytaLin log, ILanguage language,
            string userEmail, SettingsExportImportConfiguration configuration)
        {
            AppInformation = appInformation;
            Logger = log;
        }
    }
}
