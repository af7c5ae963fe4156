using System.Collections.Generic;

namespace AlbeLix.Models
{
    /// <summary>
    /// Identity and edition of the running application. Every nested object is non-null, because the
    /// logger dumps them all at startup.
    /// </summary>
    public class AppInformation
    {
        public int AppId { get; set; }

        public string AppName { get; set; }

        public string Title { get; set; }

        public string CompanyName { get; set; }

        public string VersionString { get; set; }

        public string PromoTag { get; set; }

        public string SetupAppId { get; set; }

        public Purpose Purpose { get; set; }

        public bool DebugMode { get; set; }

        public AppFeatures Features { get; set; } = new AppFeatures();

        public Dictionary<string, string> AdditionalParameters { get; set; } = new Dictionary<string, string>();
    }
}
