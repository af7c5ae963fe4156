/*
 * Checks two shared helpers: moving a settings file that does not parse aside under a time-stamped
 * name with a warning in the log, and building the sale offer address from an app's id and promo
 * tag. The first test pins the clock with a time context so that the backup name can be predicted.
 */
using System;
using System.IO;
using AbDefault.Helper;
using AbDefault.Model.Pricing.Remote.Enums;
using AlbeLix.Helper;
using AlbeLix.Models;
using CytaLin;
using Xunit;

namespace WinPrivacyFix.Tests.AbDefault;

public class AbDefaultHelperTests
{
    [Fact]
    public void A_broken_settings_file_is_moved_aside_and_logged()
    {
        var folder = TestEnvironment.NewTempDirectory();
        var settingsPath = Path.Combine(folder, "Settings.json");
        File.WriteAllText(settingsPath, "{ broken");
        var log = new Log(null, null, target: TestEnvironment.NewTempPath(".log"), logSystemInformation: false);

        // The clock is given a local time converted to UTC. The backup suffix is built from the
        // local wall time down to the second, so this pinned value fixes the file name asserted
        // below.
        using (new DateTimeProviderContext(new DateTime(2026, 12, 13, 16, 5, 2, DateTimeKind.Local).ToUniversalTime()))
            SettingsFileBackupHelper.BackupInvalidSettingsFile(log, settingsPath);
        var items = log.FetchBufferedLogItems();
        log.Shutdown();

        Assert.False(File.Exists(settingsPath));
        var backup = settingsPath + ".20261213-160502.invalid";
        Assert.Equal("{ broken", File.ReadAllText(backup));
        Assert.Contains(items, i => i.Contains("[WARN ]") && i.Contains(backup));
    }

    [Theory]
    [InlineData(62, "WPF-W", "https://go.vendor.example/offer/62/wpf-w/salebutton")]
    [InlineData(147, "WEP-W", "https://go.vendor.example/offer/147/wep-w/salebutton")]
    public void Offer_url_names_the_product_and_its_promo_tag(int appId, string promoTag, string url)
    {
        var appInformation = new AppInformation { AppId = appId, PromoTag = promoTag };

        Assert.Equal(url, DiscountAndUrlHelper.GetOfferUrl(appInformation, Dialog.SaleButton));
    }
}
