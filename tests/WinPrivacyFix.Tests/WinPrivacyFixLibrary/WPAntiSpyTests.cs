/*
 * Tests WPAntiSpy tweaks against a replaceable registry. Each test switches the registry first,
 * then builds fresh tweak objects and checks the statuses that SetOn, SetOff and IsSet return,
 * along with the registry values they write. It also covers a registry that cannot be written, the
 * late-subscriber behaviour of InitializationDone, reading the build number, and how the feature
 * lists nest.
 */
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using WinPrivacyFixLibrary;
using WinPrivacyFixLibrary.Enums;
using Xunit;
using Status = WinPrivacyFixLibrary.WPState.StatusType;

namespace WinPrivacyFix.Tests.WinPrivacyFixLibrary;

public class WPAntiSpyTests
{
    /// <summary>
    /// Builds a new WPAntiSpy on every call. Single throws unless exactly one action object carries
    /// the feature.
    /// </summary>
    private static ActionObject Tweak(WPAntiSpy.Feature feature) => new WPAntiSpy().ActionObjects.Single(ao => ao.Feature == feature);

    private static object AdvertisingIdValue()
    {
        // OpenSubKey yields null when the key is absent, so the helper returns null instead of
        // throwing.
        using var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\AdvertisingInfo");
        return key?.GetValue("Enabled");
    }

    [Fact]
    public void A_registry_tweak_is_applied_and_restored()
    {
        TestEnvironment.UseNewRegistry();
        var tweak = Tweak(WPAntiSpy.Feature.AdvertisingId);

        Assert.Equal(Status.todo, tweak.IsSet().status);
        Assert.Equal(States.Set, tweak.CurrentState);

        Assert.Equal(Status.done, tweak.SetOn().status);
        Assert.Equal(0, AdvertisingIdValue());
        Assert.Equal(States.Unset, tweak.CurrentState);
        // A second SetOn in the same state reports Unchanged rather than done, so repeated calls
        // are expected to be idempotent.
        Assert.Equal(Status.Unchanged, tweak.SetOn().status);

        Assert.Equal(Status.todo, tweak.SetOff().status);
        Assert.Equal(1, AdvertisingIdValue());
        Assert.Equal(Status.Unchanged, tweak.SetOff().status);
        Assert.False(tweak.NeedReboot());
    }

    [Fact]
    public void Telemetry_service_start_type_switches_with_a_reboot_and_an_inverted_toggle()
    {
        TestEnvironment.UseNewRegistry();
        var service = Tweak(WPAntiSpy.Feature.TelemetryService);

        Assert.Equal(Status.done, service.SetOn().status);
        // Start value 4 is what SetOn is expected to write for the DiagTrack service.
        using (var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\DiagTrack"))
            Assert.Equal(4, key.GetValue("Start"));
        Assert.Equal(States.Stopped, service.CurrentState);
        Assert.True(service.NeedReboot());
        // Invert means switching this tweak on moves the service to Stopped, while the recommended
        // and Windows default states are both Running.
        Assert.Equal(SetStates.Invert, service.SetOnState);
        Assert.Equal(States.Running, service.RecommendedState);

        Assert.Equal(Status.todo, service.SetOff().status);
        Assert.Equal(States.Running, service.CurrentState);
        Assert.Equal(States.Running, service.WindowsDefaultState);
    }

    [Fact]
    public void A_registry_that_cannot_be_written_gives_an_errored_status()
    {
        // The registry file path is put beneath an ordinary file, so its directory can never be
        // created and SetOn must report errored_optimizing.
        var blocker = TestEnvironment.NewTempPath();
        File.WriteAllText(blocker, "");
        System.Environment.SetEnvironmentVariable("WINDOWS_REGISTRY_FILE", Path.Combine(blocker, "registry.json"));

        var result = Tweak(WPAntiSpy.Feature.Telemetry).SetOn();

        Assert.Equal(Status.errored_optimizing, result.status);
    }

    [Fact]
    public void Initialization_done_reaches_handlers_added_after_construction()
    {
        TestEnvironment.UseNewRegistry();
        var antiSpy = new WPAntiSpy();
        using var raised = new ManualResetEventSlim();

        antiSpy.InitializationDone += (_, _) => raised.Set();
        // The wait is capped at five seconds, so a missing event fails the test instead of hanging
        // it.
        Assert.True(raised.Wait(5000));

        var lateCalls = 0;
        // Subscribing after the event has fired is expected to invoke the handler at once,
        // synchronously, which is why the count is 1 immediately.
        antiSpy.InitializationDone += (_, _) => lateCalls++;
        Assert.Equal(1, lateCalls);
    }

    [Fact]
    public void Build_version_is_read_from_the_registry()
    {
        TestEnvironment.UseNewRegistry();
        // A fresh registry with no build value is expected to read as build 0.
        Assert.Equal(0, OSVersionInfo.BuildVersion);

        TestEnvironment.UseNewRegistryWithWindowsBuild("22631");

        Assert.Equal(22631, OSVersionInfo.BuildVersion);
    }

    [Fact]
    public void Every_feature_applies_and_restores_and_the_lists_nest()
    {
        TestEnvironment.UseNewRegistry();
        var antiSpy = new WPAntiSpy();

        // The comparison is ordered, so there is exactly one action object per enum value, in
        // declaration order.
        Assert.Equal(System.Enum.GetValues<WPAntiSpy.Feature>(), antiSpy.ActionObjects.Select(ao => ao.Feature));
        // xUnit's Subset takes the superset first, so both DefaultFeatures and WindowsDefault must
        // lie within ParanoidFeatures.
        Assert.Subset(antiSpy.ParanoidFeatures.ToHashSet(), antiSpy.DefaultFeatures.ToHashSet());
        Assert.Subset(antiSpy.ParanoidFeatures.ToHashSet(), antiSpy.WindowsDefault.ToHashSet());
        foreach (var ao in antiSpy.ActionObjects)
        {
            var fresh = ao.DefaultWindowsState ? Status.done : Status.todo;
            Assert.Equal(fresh, ao.IsSet().status);
            Assert.Equal(antiSpy.WindowsDefault.Contains(ao.Feature), ao.DefaultWindowsState);
            // A feature already on by default reports Unchanged on its first SetOn. Any other
            // feature reports done.
            Assert.Equal(ao.DefaultWindowsState ? Status.Unchanged : Status.done, ao.SetOn().status);
            Assert.Equal(Status.todo, ao.SetOff().status);
            Assert.Equal(Status.done, ao.SetOn().status);
        }
    }
}
