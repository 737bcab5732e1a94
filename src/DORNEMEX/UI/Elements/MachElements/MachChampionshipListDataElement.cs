
/*
 * Row data for an entry with a title, a place text, a race text, an optional overall text and a
 * sprite, exposed as title, Label, Label2, Label3 and image. The eight constructors cover every
 * mix of an int or string id, with or without overall text, and with state flags given or left all
 * on. Int ids are turned into text, so 3 becomes "3". All the constructors feed into two init
 * overloads.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachChampionshipListDataElement : AMachListDataElement
    {
        private string m_id;
        private string m_title;
        private string m_place_text;
        private string m_race_text;
        private Sprite m_image;
        private string m_overall_text;

        public MachChampionshipListDataElement(string title, string place, string race, Sprite image, int id)
        {
            init(title, place, race, image, id.ToString());
        }

        public MachChampionshipListDataElement(string title, string place, string race, Sprite image, int id,
                                               bool is_enabled, bool is_selectable, bool is_visible)
                                               : base(is_enabled, is_selectable, is_visible)
        {
            init(title, place, race, image, id.ToString());
        }

        public MachChampionshipListDataElement(string title, string place, string race, Sprite image, string overall_text, int id)
        {
            init(title, place, race, image, overall_text, id.ToString());
        }

        public MachChampionshipListDataElement(string title, string place, string race, Sprite image, string overall_text, 
                                               int id, bool is_enabled, bool is_selectable, bool is_visible)
                                               : base(is_enabled, is_selectable, is_visible)
        {
            init(title, place, race, image, overall_text, id.ToString());
        }

        /// <summary>
        /// With five arguments, a string in the last position is the id, not the overall text.
        /// Setting the overall text needs the six-argument form, with the id after it.
        /// </summary>
        public MachChampionshipListDataElement(string title, string place, string race, Sprite image, string id)
        {
            init(title, place, race, image, id);
        }

        public MachChampionshipListDataElement(string title, string place, string race, Sprite image, string id,
                                               bool is_enabled, bool is_selectable, bool is_visible)
                                               : base(is_enabled, is_selectable, is_visible)
        {
            init(title, place, race, image, id);
        }

        public MachChampionshipListDataElement(string title, string place, string race, Sprite image, string overall_text, string id)
        {
            init(title, place, race, image, overall_text, id);
        }

        public MachChampionshipListDataElement(string title, string place, string race, Sprite image, string overall_text, string id,
                                               bool is_enabled, bool is_selectable, bool is_visible)
                                               : base(is_enabled, is_selectable, is_visible)
        {
            init(title, place, race, image, overall_text, id);
        }

        private void init(string title, string place_text, string race_text, Sprite image, string id)
        {
            m_title = title;
            m_place_text = place_text;
            m_race_text = race_text;
            m_image = image;
            m_id = id;
            // Without overall text, Label3 is null here rather than the empty string the base
            // returns, so readers of Label3 must handle null.
            m_overall_text = null;
        }

        private void init(string title, string place_text, string race_text, Sprite image, string overall_text, string id)
        {
            m_title = title;
            m_place_text = place_text;
            m_race_text = race_text;
            m_image = image;
            m_id = id;
            m_overall_text = overall_text;
        }

        /// <summary>
        /// The id is whatever the caller gave, so a row built with int 7 and one built with string
        /// "7" get equal ids.
        /// </summary>
        public override string GetId()
        {
            return m_id;
        }

        public override string GetTitle()
        {
            return m_title;
        }

        public override string GetLabel()
        {
            return m_place_text;
        }

        public override string GetLabel2()
        {
            return m_race_text;
        }

        public override string GetLabel3()
        {
            return m_overall_text;
        }

        public override Sprite GetImage()
        {
            return m_image;
        }
    }
}
