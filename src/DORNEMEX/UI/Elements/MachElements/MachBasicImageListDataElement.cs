/*
 * Row data holding only a sprite and an id kept apart from any text, so rows with identical
 * sprites still get distinct ids. The longer constructor sets the enabled, selectable and visible
 * flags; the shorter one leaves them all on.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachBasicImageListDataElement : AMachListDataElement
    {
        private string m_id;
        private Sprite m_image;

        public MachBasicImageListDataElement(Sprite image, string id)
        {
            init(image, id);
        }

        public MachBasicImageListDataElement(Sprite image, string id, bool is_enabled, bool is_selectable, bool is_visible)
            : base(is_enabled, is_selectable, is_visible)
        {
            init(image, id);
        }

        private void init(Sprite image, string id)
        {
            m_image = image;
            m_id = id;
        }

        public override string GetId()
        {
            return m_id;
        }

        public override Sprite GetImage()
        {
            return m_image;
        }
    }
}
