using System;
using System.IO;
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

    public static string NewTempPath(string extension = "") => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);

    public static string NewTempDirectory() => Directory.CreateDirectory(NewTempPath()).FullName;
}
