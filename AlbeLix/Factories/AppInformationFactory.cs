using System.Configuration;
using System.Globalization;
using AlbeLix.Models;

namespace AlbeLix.Factories
{
    public static class AppInformationFactory
    {
        /// <summary>
        /// Maps the application's settings onto an AppInformation by name; settings without a
        /// property of their own go to AdditionalParameters.
        /// </summary>
        public static AppInformation Create(SettingsPropertyCollection properties)
        {
            var appInformation = new AppInformation
            {
#if DEBUG
                DebugMode = true
#endif
            };

            foreach (SettingsProperty property in properties)
            {
                var value = property.DefaultValue?.ToString();
                switch (property.Name)
                {
                    case "AppId":
                        appInformation.AppId = int.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "AppName":
                        appInformation.AppName = value;
                        break;
                    case "Title":
                        appInformation.Title = value;
                        break;
                    case "CompanyName":
                        appInformation.CompanyName = value;
                        break;
                    case "PromoTag":
                        appInformation.PromoTag = value;
                        break;
                    case "SetupAppId":
                        appInformation.SetupAppId = value;
                        break;
                    case "Version":
                        appInformation.VersionString = value;
                        break;
                    default:
                        appInformation.AdditionalParameters[property.Name] = value;
                        break;
                }
            }

            return appInformation;
        }
    }
}
