/*
 * Plain data for one store product: its platform id, display name, description, price as text and
 * image.
 */
using UnityEngine;

namespace DORNEMEX
{
    public class MarketplaceProduct
    {
        public MarketplaceProductPlatformId     id;
        public string                           name;
        public string                           description;
        public string                           price;
        public Texture2D                        image;
    }
}
