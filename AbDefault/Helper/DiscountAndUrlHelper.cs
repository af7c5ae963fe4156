/*
 * Builds the offer page URL from the numeric app id, the lower-cased promo tag and the lower-cased
 * dialog name.
 */
using AbDefault.Model.Pricing.Remote.Enums;
using AlbeLix.Models;

namespace AbDefault.Helper
{
    public static class DiscountAndUrlHelper
    {
        private const string _offerUrl = "https://go.vendor.example/offer/{0}/{1}/{2}";

        /// <summary>
        /// The offer page of the product, for example
        /// "https://go.vendor.example/offer/147/wep-w/salebutton".
        /// </summary>
        public static string GetOfferUrl(AppInformation appInformation, Dialog dialog)
        {
            // PromoTag must be non-null, since ToLower is called on it.
            return string.Format(_offerUrl, appInformation.AppId, appInformation.PromoTag.ToLower(), dialog.ToString().ToLower());
        }
    }
}
