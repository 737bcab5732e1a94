/*
 * Row data with a title, a subheading, two labels, a sprite and one bool flag. The four
 * constructors cover every mix of flags given or left all on, and the bool given or left false.
 * Each one routes to one of two init overloads that differ only in how m_bool is set.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachBasicListDataElement : AMachListDataElement
    {
        private string m_title;
        private string m_sub_heading;
        private string m_label;
        private string m_label2;
        private Sprite m_image;
        private bool m_bool;

        public MachBasicListDataElement(string title, string sub_heading, string label, string label2, Sprite image)
        {
            init(title, sub_heading, label, label2, image);
        }

        public MachBasicListDataElement(string title, string sub_heading, string label, string label2, Sprite image,
                                        bool is_enabled, bool is_selectable, bool is_visible)
                                        : base(is_enabled, is_selectable, is_visible)
        {
            init(title, sub_heading, label, label2, image);
        }

        public MachBasicListDataElement(string title, string sub_heading, string label, string label2, Sprite image, bool _bool)
        {
            init(title, sub_heading, label, label2, image, _bool);
        }
        
        public MachBasicListDataElement(string title, string sub_heading, string label, string label2, Sprite image, bool _bool,
                                        bool is_enabled, bool is_selectable, bool is_visible)
                                        : base(is_enabled, is_selectable, is_visible)
        {
            init(title, sub_heading, label, label2, image, _bool);
        }

        private void init(string title, string sub_heading, string label, string label2, Sprite image)
        {
            m_title = title;
            m_sub_heading = sub_heading;
            m_label = label;
            m_label2 = label2;
            m_image = image;
            // Rows built without a bool report false from GetBool.
            m_bool = false;
        }

        private void init(string title, string sub_heading, string label, string label2, Sprite image, bool _bool)
        {
            m_title = title;
            m_sub_heading = sub_heading;
            m_label = label;
            m_label2 = label2;
            m_image = image;
            m_bool = _bool;
        }

        /// <summary>
        /// The id joins the four text fields with dots; the image and the bool play no part. For
        /// title "Grip", subheading "High" and labels "A" and "B" the id is "Grip.High.A.B". A null
        /// field formats as empty, giving "Grip..A.B" when the subheading is null.
        /// </summary>
        public override string GetId()
        {
            return string.Format("{0}.{1}.{2}.{3}", m_title, m_sub_heading, m_label, m_label2);
        }

        public override string GetTitle()
        {
            return m_title;
        }

        public override string GetSubHeading()
        {
            return m_sub_heading;
        }

        public override string GetLabel()
        {
            return m_label;
        }

        public override string GetLabel2()
        {
            return m_label2;
        }

        public override Sprite GetImage()
        {
            return m_image;
        }

        public override bool GetBool()
        {
            return m_bool;
        }
    }
}
