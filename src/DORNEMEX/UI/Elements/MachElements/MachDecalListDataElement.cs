/*
 * Row data for a decal: an id plus paint kit chooser data. GetImage reads the sprite from that
 * data on each call, so m_decal must be non-null by then.
 */
using DORNEMEX.UI.Screens.Common_PaintKit;

using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachDecalListDataElement : AMachListDataElement
    {
        private string m_id;
        public PaintKitSpriteChooserData m_decal;

        public MachDecalListDataElement(string id, PaintKitSpriteChooserData decal)
        {
            m_id = id;
            m_decal = decal;
        }

        public override string GetId()
        {
            return m_id;
        }

        public override Sprite GetImage()
        {
            return m_decal.sprite;
        }
    }
}
