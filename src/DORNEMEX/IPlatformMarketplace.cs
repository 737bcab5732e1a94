/*
 * Declares a product id for each of three platforms, and a marketplace that enters and leaves as
 * IEnumerators, lists products and opens a product page by those ids.
 */
using System.Collections;

namespace DORNEMEX
{
    public struct MarketplaceProductPlatformId
    {
        public string xb1_id;
        public string ps4_id;
        public string steam_id;
    }

    public interface IPlatformMarketplace
    {
        string GetMarketplaceName();
        IEnumerator EnterMarketplace();
        IEnumerator LeaveMarketplace();
        MarketplaceProduct[] GetProducts();
        IEnumerator ViewProductPage(MarketplaceProductPlatformId plat_id);
    }
}
