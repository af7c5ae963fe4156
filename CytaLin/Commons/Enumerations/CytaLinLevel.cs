namespace CytaLin.Commons.Enumerations
{
    /// <summary>
    /// Log levels from the most verbose up; a logger writes its own level and every level above it.
    /// </summary>
    public enum CytaLinLevel
    {
        Verbose,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
        OFF
    }
}
