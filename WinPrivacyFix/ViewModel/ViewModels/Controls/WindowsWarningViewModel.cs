/*
 * Backs the dialog shown when the OS does not match the running variant, and presents the other
 * variant instead. Its title and description are filled with the opposite Windows number, and its
 * boxshot and offer link belong to the inverted app information. A LanguageChanged subscription
 * refreshes both texts.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using AlbeLix.Commands;
using AlbeLix.Helper;
using AlbeLix.Models.Enums;
using AlbeLix.ViewModels;
using AbDefault.Helper;
using AbDefault.Model.Pricing.Remote.Enums;
using AbGui.Controls.Dialogs.AbMessageBox.Interfaces;
using AbLanguage.Interface;
using CytaLin.Commons.Interfaces;
using WinPrivacyFix.Services;

namespace WinPrivacyFix.ViewModel.ViewModels.Controls;

public sealed class WindowsWarningViewModel : BaseViewModel, IAbMessageBoxResultCommand
{
    private readonly ICytaLin _log;
    private readonly ILanguage _language;
    private readonly AppVersionService _appVersionService;

    public event ButtonClicked? ButtonClicked;

    /// <summary>
    /// Passes inverse true. Example: when running as Win11, these texts are filled with 10.
    /// </summary>
    public string Description => _appVersionService.GetTranslationForWindowsVersion("WinPrivacyFix.CannotRun.Description", true);
    public string Title => _appVersionService.GetTranslationForWindowsVersion("WinPrivacyFix.CannotRun.Title", true);
    public BitmapImage? BoxShotBitmapImage { get; }
    public ICommand BuyCommand { get; }

    public WindowsWarningViewModel(ICytaLin log, ILanguage language, AppVersionService appVersionService)
    {
        _log = log;
        _language = language;
        _appVersionService = appVersionService;

        _language.LanguageChanged += LanguageChanged;

        // Application.FindResource throws for a missing key, so any failure is caught here and the
        // boxshot is left null.
        try
        {
            BoxShotBitmapImage = Application.Current.FindResource(AppVersionService.GetBoxshotUri(inverted: true)) as BitmapImage;
        }
        catch
        {
            _log?.Warn("Error while loading boxshot. Hiding boxshot.");
            BoxShotBitmapImage = null;
        }

        BuyCommand = new RelayCommand(Buy);
    }

    private void LanguageChanged(AbLanguage.Model.LanguageMeta newLanguage)
    {
        InvokePropertyChanged(nameof(Description));
        InvokePropertyChanged(nameof(Title));
    }

    private void Buy(object? obj)
    {
        _log.Info("[CMD] Click on buy button");

        // Builds the offer URL from the other variant's app information, for example Win11's id
        // 147 becomes Win10's id 62.
        var appInfoInverted = AppVersionService.GetAppInformationForVersion(inverted: true);
        var offerUrl = DiscountAndUrlHelper.GetOfferUrl(appInfoInverted, Dialog.SaleButton);
        InternetHelper.OpenUrl(offerUrl);
    }
}
