/*
 * Covers several small helpers: the nested clock override used by time-dependent code, the Guard
 * argument checks, saving and loading base settings as JSON, and the online check. In the test run
 * the online check reports offline and logs the reason.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using AlbeLix.Helper;
using AlbeLix.Models;
using CytaLin;
using Xunit;

namespace WinPrivacyFix.Tests.AlbeLix;

public class SmallHelperTests
{
    [Fact]
    public void Nested_time_contexts_apply_innermost_first_and_unwind_on_dispose()
    {
        var outerTime = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Contexts stack. The innermost one sets the clock, and PassTime advances only that one.
        // Disposing it makes the outer context current again, and after the last one is disposed
        // Current is null.
        using (var outer = new DateTimeProviderContext(outerTime))
        {
            using (var inner = new DateTimeProviderContext(outerTime.AddDays(1)))
            {
                inner.PassTime(TimeSpan.FromHours(2));
                Assert.Equal(outerTime.AddDays(1).AddHours(2), DateTimeProvider.UtcNow);
            }

            Assert.Same(outer, DateTimeProviderContext.Current);
            Assert.Equal(outerTime, DateTimeProvider.UtcNow);
        }

        Assert.Null(DateTimeProviderContext.Current);
    }

    [Fact]
    public void Guard_bounds_are_inclusive_and_every_check_throws_ArgumentNullException()
    {
        // Both bounds are inclusive, so 1 and 10 pass for the range 1 to 10 while 0 and 11 fail.
        // ThrowIfLessThanNull accepts zero, and ThrowIfNullorLess needs at least one. Every
        // failure here comes out as ArgumentNullException, including app information whose
        // Features is null.
        Guard.ThrowIfOutOfBounds(1, 1, 10, "v");
        Guard.ThrowIfOutOfBounds(10, 1, 10, "v");
        Guard.ThrowIfLessThanNull(0, "v");
        Guard.ThrowIfNullorLess(1, "v");

        Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfOutOfBounds(11, 1, 10, "v"));
        Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfOutOfBounds(0, 1, 10, "v"));
        Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfLessThanNull(-1, "v"));
        Assert.Throws<ArgumentNullException>(() => Guard.ThrowIfNullorLess(0, "v"));
        Assert.Throws<ArgumentNullException>(() => Guard.ValidateAppInformation(new AppInformation { Features = null }));
    }

    [Fact]
    public void Settings_saved_to_their_file_load_back()
    {
        var path = TestEnvironment.NewTempPath(".json");
        new BaseSettings(path) { Language = "de", MainWindowWidth = 800, IsMainWindowMaximized = true }.Save();

        var loaded = BaseSettings.Load<BaseSettings>(path);

        Assert.Equal("de", loaded.Language);
        Assert.Equal(800, loaded.MainWindowWidth);
        Assert.True(loaded.IsMainWindowMaximized);
        // Height was never set, so it stays null. The file path is restored from the Load
        // argument, not from the file, which does not contain it.
        Assert.Null(loaded.MainWindowHeight);
        Assert.Equal(path, loaded.FilePath);
        Assert.DoesNotContain(nameof(BaseSettings.FilePath), File.ReadAllText(path));
    }

    [Fact]
    public async Task Offline_check_answers_false_and_logs_why()
    {
        var log = new Log(null, null, target: TestEnvironment.NewTempPath(".log"), logSystemInformation: false);

        var online = await new InternetHelperAdapter(log).IsOnline();
        var items = log.FetchBufferedLogItems();
        log.Shutdown();

        Assert.False(online);
        Assert.Contains(items, i => i.Contains("[ERROR]") && i.Contains("No Internet connection"));
    }
}
