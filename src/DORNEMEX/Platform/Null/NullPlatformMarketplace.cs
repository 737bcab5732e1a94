/*
 * Store named "NullMarketplace" that has no products. Entering, leaving and viewing a product page
 * are coroutines that end at once. GetProducts returns an empty array, never null, so callers can
 * iterate over it directly.
 */
using System.Collections;
using UnityEngine;

namespace DORNEMEX.Platform.Null
{
    public class NullPlatformMarketplace : IPlatformMarketplace
    {
        string                IPlatformMarketplace.GetMarketplaceName()           { return "NullMarketplace"; }
        IEnumerator           IPlatformMarketplace.EnterMarketplace()             { yield break; }
        IEnumerator           IPlatformMarketplace.LeaveMarketplace()             { yield break; }
        MarketplaceProduct[]  IPlatformMarketplace.GetProducts()                  { return new MarketplaceProduct[0]; }
        IEnumerator           IPlatformMarketplace.ViewProductPage(MarketplaceProductPlatformId plat_id)  { yield break; }               // no-op
    }
}
