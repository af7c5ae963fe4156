namespace AlbeLix.Models.Enums
{
    /// <summary>
    /// Declares the AlbeLix.Models.Enums namespace, which the app imports.
    /// </summary>
    internal static class EnumsNamespace
    {
    }
}
