using CytaLin.Commons.Interfaces;

namespace WinPrivacyFix.Interfaces;

/// <summary>
/// Offers the log a service writes to.
/// </summary>
public interface ILogProvider
{
  ICytaLin Log { get; }
}
