namespace AlbeLix.Models
{
    /// <summary>
    /// Feature switches of an edition.
    /// </summary>
    public class AppFeatures
    {
        public bool TipScreen { get; set; }

        public bool LiteRegistration { get; set; }

        public bool Advertisements { get; set; }

        public bool Expires { get; set; }
    }
}
