/*
 * Shows one driver row of the season standings. Each column is an array, so setPositionData can
 * write the same value to every copy of a field, such as the highlighted and unhighlighted
 * versions. SetSelected and SetUnselected show or hide the highlight by switching two GameObjects,
 * while the IListElement OnSelect and OnDeselect leave the look unchanged. The Hide methods turn
 * column objects off, and no shown method turns them back on. ExecuteInEditMode lets the component
 * also run in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    /// <summary>
    /// Represents of a single Driver Row item in the SeasonStandingScroll_Records
    /// </summary>
    [ExecuteInEditMode]
    public class MUI_DriverRow_SeasonStandings : AValuelessElement, IListElement
    {
        #region INITIALIZE

        /// <summary>
        /// Each array may hold any number of copies, including none, and every loop writes to all
        /// of them.
        /// </summary>
        [SerializeField]
        private Text[] position_texts;

        [SerializeField]
        private Text[] name_texts;

        [SerializeField]
        private Text[] wins_texts;

        [SerializeField]
        private Text[] playoff_points_texts;

        [SerializeField]
        private Text[] championship_points_texts;

        [SerializeField]
        private Image[] driver_numbers;

        [SerializeField]
        private GameObject[] hide_wins_objects;
        [SerializeField]
        private GameObject[] hide_points_objects;

        [SerializeField]
        private GameObject highlighted_state;
        [SerializeField]
        private GameObject unhighlighted_state;

        [SerializeField]
        private bool m_is_selectable = true;
        #endregion

        private bool isSelected = false;

        //cache off the initial text size
        private int m_initial_font_size = -1;

        #region Update

        public void setPositionData(string newPos, string newName, string newWins, string newPlayoffPoints, string newChampionshipPoints, Sprite driver_number)
        {
            for (int i = 0; i < position_texts.Length; ++i)
            {
                position_texts[i].text = newPos;
            }

            for (int i = 0; i < name_texts.Length; ++i)
            {
                name_texts[i].text = newName;
                //size name based on space given them
                if (-1 == m_initial_font_size)
                {
                    // The size is cached from the first name text on the first call and used as
                    // the base for every later call and every name text, so the shrinking does not
                    // build on itself.
                    m_initial_font_size = name_texts[i].fontSize;
                }
                // PlayerNameScaler works out a size from the base size, the name and the width of
                // the text rect, so long names can fit their column.
                name_texts[i].fontSize = PlayerNameScaler.CalcStringFontSize(m_initial_font_size, newName, name_texts[i].rectTransform.rect.width);
            }

            for (int i = 0; i < wins_texts.Length; ++i)
            {
                wins_texts[i].text = newWins;
            }

            for (int i = 0; i < playoff_points_texts.Length; ++i)
            {
                playoff_points_texts[i].text = newPlayoffPoints;
            }

            for (int i = 0; i < championship_points_texts.Length; ++i)
            {
                championship_points_texts[i].text = newChampionshipPoints;
            }

            for (int i = 0; i < driver_numbers.Length; ++i)
            {
                // Every number image gets the same sprite, and a null sprite is written through
                // unchanged.
                driver_numbers[i].sprite = driver_number;
            }
        }
        #endregion

        #region UNITY
        protected override void Element_Start()
        {
        }

        private void Update()
        {
        }

        #endregion

        public void HideWinsColomn()
        {
            // Turns the objects off and never back on, so a reused row keeps the column hidden.
            for(int i = 0; i < hide_wins_objects.Length; ++i)
            {
                hide_wins_objects[i].SetActive(false);
            }
        }

        public void HidePointsColumn()
        {
            for (int i = 0; i < hide_points_objects.Length; ++i)
            {
                hide_points_objects[i].SetActive(false);
            }
        }

        #region IListElement

        public void OnSelect()
        {
            
        }

        public void OnDeselect()
        {
            
        }

        public string GetSelectionID()
        {
            //this doesn't actually matter, not currently being used
            return null;
        }

        public void SetSelected()
        {
            isSelected = true;
            set_highlight(isSelected);
        }

        public void SetUnselected()
        {
            isSelected = false;
            set_highlight(isSelected);
        }

        /// <summary>
        /// The two states are kept exclusive, with exactly one of them active.
        /// </summary>
        private void set_highlight(bool selected)
        {
            if (selected)
            {
                highlighted_state.SetActive(true);
                unhighlighted_state.SetActive(false);
            }
            else
            {
                highlighted_state.SetActive(false);
                unhighlighted_state.SetActive(true);
            }
        }

        public bool IsSelected()
        {
            return isSelected;
        }

        /// <summary>
        /// Selectability comes from the serialized flag and can only be read through IListElement.
        /// </summary>
        bool IListElement.IsSelectable() { return m_is_selectable; }

        #endregion
    }
}
