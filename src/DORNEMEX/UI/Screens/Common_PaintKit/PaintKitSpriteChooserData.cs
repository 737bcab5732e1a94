/*
 * Pairs a sprite-finder record from PaintKitCarTextureBuilder with a Sprite, which GetImage
 * returns.
 */
using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.Input;
using DORNEMEX.UI.Elements.MachElements;

namespace DORNEMEX.UI.Screens.Common_PaintKit
{
    public class PaintKitSpriteChooserData
    {
        public PaintKitCarTextureBuilder.SpriteFinderData sfd;
        public Sprite            sprite;
        public Sprite GetImage()
        {
            return sprite;
        }
    }
}
