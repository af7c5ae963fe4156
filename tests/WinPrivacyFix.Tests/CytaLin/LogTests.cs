/*
 * Tests the CytaLin Log. Lines reach the target file with their level and calling class, and
 * Shutdown drains pending lines. It also covers level filtering, a bounded in-memory buffer of
 * recent items, exclusive versus minimal file locking, the app information dump at start, and the
 * Microsoft.Extensions.Logging adapter. A file write can lag behind the call, so the tests await
 * Flush, call Shutdown or poll the file before reading it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AlbeLix.Models;
using CytaLin;
using CytaLin.Commons.Enumerations;
using Microsoft.Extensions.Logging;
using Xunit;

namespace WinPrivacyFix.Tests.CytaLin;

public class LogTests
{
    /// <summary>
    /// System information is always off, and the app information dump is switched on only when app
    /// information is passed. The buffered value caps how many recent items FetchBufferedLogItems
    /// returns.
    /// </summary>
    private static Log NewLog(string target, CytaLinLevel level = CytaLinLevel.Info, int buffered = 50, AppInformation appInformation = null) =>
        new Log(appInformation, null, level, target, buffered, logSystemInformation: false, logAppInformation: appInformation != null);

    /// <summary>
    /// Polls up to 40 times at 50 ms, about two seconds. Read and delete sharing lets the file be
    /// read while the logger still holds it. If the text never appears, the last content (or an
    /// empty string) is returned so that the caller's assertion reports the failure.
    /// </summary>
    private static string ReadWhenContains(string path, string text)
    {
        for (var i = 0; i < 40; i++)
        {
            if (File.Exists(path))
            {
                using var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete));
                var content = reader.ReadToEnd();
                if (content.Contains(text))
                    return content;
            }
            Thread.Sleep(50);
        }
        return File.Exists(path) ? File.ReadAllText(path) : "";
    }

    [Fact]
    public async Task Lines_reach_the_target_file_with_the_calling_class()
    {
        var path = TestEnvironment.NewTempPath(".log");
        var log = NewLog(path);

        log.Info("hello file");
        await log.Flush();
        log.Shutdown();

        var line = ReadWhenContains(path, "hello file").Split('\n').Single(l => l.Contains("hello file"));
        Assert.Contains("[INFO ]", line);
        Assert.Contains($"({typeof(LogTests).FullName}", line);
        Assert.Equal(CytaLinStatus.Terminated, log.Status);
    }

    [Fact]
    public void Shutdown_returns_once_every_pending_line_is_in_the_file()
    {
        var path = TestEnvironment.NewTempPath(".log");
        var log = NewLog(path);

        // The 500 lines are queued without a flush, so finding the last one proves that Shutdown
        // waited for every pending line.
        for (var i = 0; i < 500; i++)
            log.Info("line " + i);
        log.Shutdown();

        Assert.Contains("line 499", File.ReadAllText(path));
    }

    [Fact]
    public void A_named_logger_starts_again_after_shutdown_and_keeps_its_own_repository_when_unlocked()
    {
        var name = "Named" + Guid.NewGuid();
        new Log(null, null, target: TestEnvironment.NewTempPath(".log"), loggerName: name, logSystemInformation: false).Shutdown();

        // The name is reused after the first logger with it was shut down. Unlock switches this
        // logger to minimal locking, and lines logged through another logger must not appear in
        // its buffer.
        var named = new Log(null, null, target: TestEnvironment.NewTempPath(".log"), loggerName: name, logSystemInformation: false);
        named.Unlock();
        var other = NewLog(TestEnvironment.NewTempPath(".log"));
        other.Info("default logger");
        var items = named.FetchBufferedLogItems();
        other.Shutdown();
        named.Shutdown();

        Assert.DoesNotContain(items, i => i.Contains("default logger"));
    }

    [Fact]
    public void Messages_below_the_level_are_dropped_and_the_buffer_keeps_the_newest()
    {
        // At level Warn the info line is dropped. A buffer of two keeps only the last two of the
        // three remaining lines, oldest first.
        var log = NewLog(TestEnvironment.NewTempPath(".log"), CytaLinLevel.Warn, buffered: 2);

        log.Info("info");
        log.Warn("warn 1");
        log.Error("error 2");
        log.Fatal("fatal 3");
        var items = log.FetchBufferedLogItems();
        log.Shutdown();

        Assert.Equal(2, items.Count);
        Assert.Contains("error 2", items[0]);
        Assert.Contains("fatal 3", items[1]);
    }

    /// <summary>
    /// Deletes the file once a line is on disk, writes again, and reports whether the file
    /// reappears holding the new line.
    /// </summary>
    private static async Task<bool> FileComesBackAfterDelete(Log log, string path, string message)
    {
        log.Info("before " + message);
        await log.Flush();
        ReadWhenContains(path, "before " + message);
        File.Delete(path);
        log.Info(message);
        await log.Flush();
        return ReadWhenContains(path, message).Contains(message);
    }

    [Fact]
    public async Task Unlock_releases_the_file_between_writes_and_Lock_holds_it_again()
    {
        var path = TestEnvironment.NewTempPath(".log");
        var log = NewLog(path);

        // An exclusive lock keeps writing into the file it holds open, so a deleted file stays gone;
        // minimal locking opens the file for each write, so it comes back.
        Assert.False(await FileComesBackAfterDelete(log, path, "held"));

        log.Unlock();
        Assert.True(log.IsUnlocked);
        Assert.True(await FileComesBackAfterDelete(log, path, "unlocked"));

        log.Lock();
        Assert.False(log.IsUnlocked);
        Assert.False(await FileComesBackAfterDelete(log, path, "locked"));
        log.Shutdown();
    }

    [Fact]
    public void AppInformation_is_dumped_with_nested_and_additional_values()
    {
        var appInformation = new AppInformation { AppName = "TestApp", AppId = 5 };
        appInformation.Features.TipScreen = true;
        appInformation.AdditionalParameters["Year"] = "2026";

        var log = new Log(appInformation, "9.9", CytaLinLevel.Info, TestEnvironment.NewTempPath(".log"), logSystemInformation: false);
        var items = log.FetchBufferedLogItems();
        log.Shutdown();

        Assert.Contains(items, i => i.Contains("TorteTro-Version: 9.9"));
        Assert.Contains(items, i => i.Contains("AppInformation.AppName: TestApp"));
        Assert.Contains(items, i => i.Contains("AppInformation.AppId: 5"));
        Assert.Contains(items, i => i.Contains("AppInformation.AppFeatures.TipScreen: True"));
        Assert.Contains(items, i => i.Contains("AppInformation.AdditionalParameters.Year: 2026"));
        Assert.Contains(items, i => i.Contains("Command-line arguments: "));
    }

    [Fact]
    public void Microsoft_logger_maps_levels_and_writes_the_event_id()
    {
        var log = NewLog(TestEnvironment.NewTempPath(".log"));
        // The adapter follows the log's Info level, so Debug is disabled and dropped. The event id
        // and name are written in brackets as id_name before the message.
        var logger = log.AsMicrosoftLogger();

        logger.LogDebug("hidden");
        logger.LogWarning(new EventId(7, "Start"), "visible");
        var items = log.FetchBufferedLogItems();
        log.Shutdown();

        Assert.False(logger.IsEnabled(LogLevel.Debug));
        Assert.True(logger.IsEnabled(LogLevel.Information));
        var line = Assert.Single(items);
        Assert.Contains("[WARN ]", line);
        Assert.Contains("[7_Start] visible", line);
        Assert.Contains($"({typeof(LogTests).FullName}.", line);
    }

    [Fact]
    public void Log_needs_app_information_or_a_target()
    {
        // A log given neither app information nor a target is rejected with ArgumentException.
        Assert.Throws<ArgumentException>(() => new Log(null, null));
    }
}
