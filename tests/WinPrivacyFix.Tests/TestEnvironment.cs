using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

// The tests share process-wide state (log4net, environment variables), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WinPrivacyFix.Tests;

internal static class TestEnvironment
{
    /// <summary>
    /// Points the registry stand-in at a new, empty file and returns its path.
    /// </summary>
    public static string UseNewRegistry()
    {
        var path = NewTempPath(".json");
        Environment.SetEnvironmentVariable("WINDOWS_REGISTRY_FILE", path);
        return path;
    }

    /// <summary>
    /// A new registry holding a Windows 10 or 11 (build 22000 and up) with the given build number.
    /// </summary>
    public static void UseNewRegistryWithWindowsBuild(string build)
    {
        UseNewRegistry();
        using var key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
        key.SetValue("CurrentMajorVersionNumber", 10);
        key.SetValue("CurrentBuildNumber", build);
    }

    public static string NewTempPath(string extension = "") => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);

    public static string NewTempDirectory() => Directory.CreateDirectory(NewTempPath()).FullName;
}
