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
        Free,
        Trial,

        /// <summary>
        /// Other names of the website edition.
        /// </summary>
        WebsiteVersion = Website,
        AdvertisementFunded = Website
    }
}
