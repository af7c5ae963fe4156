/*
 * Verifies the support contact address. Its path holds the promo tag in lower case and the dialog,
 * and its last segment is a URL-escaped Base64 JSON object describing the user, the product, the
 * Windows edition and the app edition. The Windows edition is taken from the build number written
 * into a fresh test registry.
 */
using System;
using System.Text;
using System.Text.Json;
using AlbeLix.Helper;
using AlbeLix.Models;
using Xunit;

namespace WinPrivacyFix.Tests.AlbeLix;

public class ApplicationContactHelperTests
{
    /// <summary>
    /// Reverses the encoding of the last path segment: unescape, Base64-decode, read the bytes as
    /// UTF-8 and parse the result as JSON.
    /// </summary>
    private static JsonElement Payload(string url) =>
        JsonDocument.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Uri.UnescapeDataString(url.Substring(url.LastIndexOf('/') + 1))))).RootElement;

    [Fact]
    public void Contact_url_carries_the_app_and_the_system_encoded()
    {
        TestEnvironment.UseNewRegistryWithWindowsBuild("19045");
        var appInformation = new AppInformation { AppId = 147, AppName = "Win11PrivacyFix", PromoTag = "WEP-W", Purpose = Purpose.Shop };

        var url = ApplicationContactHelper.GetContactUrl(ApplicationContactHelper.Dialog.AboutUs, appInformation, "user@mail.example");

        Assert.StartsWith("https://go.vendor.example/needhelp/wep-w/aboutus/", url);
        var payload = Payload(url);
        Assert.Equal("user@mail.example", payload.GetProperty("Email").GetString());
        Assert.Equal(147, payload.GetProperty("Product").GetInt32());
        Assert.Equal("windows10", payload.GetProperty("Os").GetString());
        Assert.Equal("fullversion", payload.GetProperty("Version").GetString());
        Assert.Equal("Win11PrivacyFix", payload.GetProperty("Extras").GetProperty("AppName").GetString());
        Assert.Equal(Environment.Is64BitOperatingSystem.ToString(), payload.GetProperty("Extras").GetProperty("is64bit").GetString());
    }

    /// <summary>
    /// With Website purpose, the tip screen flag chooses between freeversion and testversion. Build
    /// 22631 is reported as windowsvista, while 19041 is reported as windows10.
    /// </summary>
    [Theory]
    [InlineData(Purpose.Website, true, "22631", "freeversion", "windowsvista")]
    [InlineData(Purpose.Website, false, "22631", "testversion", "windowsvista")]
    [InlineData(Purpose.Promotion, false, "19041", "promoversion", "windows10")]
    public void Edition_and_windows_map_to_the_support_names(Purpose purpose, bool tipScreen, string build, string version, string os)
    {
        TestEnvironment.UseNewRegistryWithWindowsBuild(build);
        var appInformation = new AppInformation { PromoTag = "P", Purpose = purpose };
        appInformation.Features.TipScreen = tipScreen;

        var payload = Payload(ApplicationContactHelper.GetContactUrl(ApplicationContactHelper.Dialog.Settings, appInformation, null));

        Assert.Equal(version, payload.GetProperty("Version").GetString());
        Assert.Equal(os, payload.GetProperty("Os").GetString());
    }
}
