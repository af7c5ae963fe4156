namespace CytaLin.Commons.Enumerations
{
    /// <summary>
    /// Life cycle of a logger; only Running lets messages through.
    /// </summary>
    public enum CytaLinStatus
    {
        NotStarted,
        Starting,
        Running,
        Terminating,
        Terminated
    }
}
