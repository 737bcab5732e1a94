/*
 * Row data pairing a title with a sprite. It is built enabled, selectable and visible, and returns
 * the title as both id and title and the sprite as its image.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class InputListDataElement : AMachListDataElement
    {
        private string m_title;
        private Sprite m_image;

        public InputListDataElement(string title, Sprite image)
        {
            init(title, image);
        }

        private void init(string title, Sprite image)
        {
            m_title = title;
            m_image = image;
        }

        public override string GetId()
        {
            return m_title;
        }

        public override string GetTitle()
        {
            return m_title;
        }

        public override Sprite GetImage()
        {
            return m_image;
        }
    }
}
