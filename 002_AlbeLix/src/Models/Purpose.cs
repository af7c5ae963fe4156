namespace AlbeLix.Models
{
    /// <summary>
    /// Kinds of distribution.
    /// </summary>
    public enum Purpose
    {
        Website,
        Shop,
        Promotion,
        Free
    }
}
