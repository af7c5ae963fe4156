/*
 * Registers and removes a scheduled task by running the schtasks tool with a hidden window. Both
 * public methods only build the argument list, and RunSchtasks starts the process, gathers its
 * output and logs the result.
 */
using System;
using System.Diagnostics;
using CytaLin.Commons.Interfaces;

namespace WinPrivacyFix.Helpers;

/// <summary>
/// The Background Watcher: a scheduled task that starts this program with /check at logon.
/// </summary>
public static class TaskHelper
{
  /// <summary>
  /// Register and Unregister both rebuild this name from the AppName setting, so if that setting
  /// changes between the two calls, the delete aims at a different task name.
  /// </summary>
  private static string TaskName => $"{Properties.Settings.Default.AppName} Background Watcher";

  public static void RegisterTask(ICytaLin log)
  {
    // /F lets a second registration replace the task instead of failing. The quotes keep a program
    // path that contains spaces as one /TR value.
    RunSchtasks(log, "/Create", "/F", "/SC", "ONLOGON", "/RL", "HIGHEST", "/TN", TaskName, "/TR", $"\"{Environment.ProcessPath}\" /check");
  }

  public static void UnregisterTask(ICytaLin log)
  {
    RunSchtasks(log, "/Delete", "/F", "/TN", TaskName);
  }

  /// <summary>
  /// Failures are logged, not thrown.
  /// </summary>
  private static void RunSchtasks(ICytaLin log, params string[] arguments)
  {
    try
    {
      var startInfo = new ProcessStartInfo("schtasks")
      {
        UseShellExecute = false,
        CreateNoWindow = true,
        RedirectStandardOutput = true,
        RedirectStandardError = true
      };
      foreach (var argument in arguments)
        startInfo.ArgumentList.Add(argument);

      using var process = Process.Start(startInfo);
      var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
      process.WaitForExit();
      if (process.ExitCode == 0)
        log?.Info($"schtasks {arguments[0]} '{TaskName}': {output.Trim()}");
      else
        log?.Error($"schtasks {arguments[0]} '{TaskName}' failed with exit code {process.ExitCode}: {output.Trim()}");
    }
    catch (Exception ex)
    {
      log?.Error($"schtasks {arguments[0]} '{TaskName}' failed", ex);
    }
  }
}
