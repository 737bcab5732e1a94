/*
 * Row data for a color swatch. It holds an id and a Color, returned by GetId and GetColor, and
 * leaves every other getter at the base defaults.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachColorSwatchListDataElement : AMachListDataElement
    {
        private string m_id;
        private Color m_color;

        public MachColorSwatchListDataElement(string id, Color color)
        {
            m_id = id;
            m_color = color;
        }

        public override string GetId()
        {
            return m_id;
        }

        public override Color GetColor()
        {
            return m_color;
        }
    }
}
