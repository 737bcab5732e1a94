/*
 * Shows a short standings row with one name, one requirement value and one number image. It keeps
 * the same public members as the full row, but the highlight and column-hiding methods are empty
 * and selection is only stored in a flag. IsSelectable always returns false, so a list that checks
 * it will not select this row.
 */
using DORNEMEX;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    /// <summary>
    /// Represents of a single Driver Row item in the SeasonStandingScroll_Records
    /// </summary>
    [ExecuteInEditMode]
    public class MUI_DriverRow_SeasonStandings_Short : AValuelessElement, IListElement
    {
        #region INITIALIZE

        [SerializeField]
        private Text name_texts;

        [SerializeField]
        private Text requirement_value_texts;

        [SerializeField]
        private Image driver_numbers;

        #endregion

        private bool isSelected = false;

        #region Update

        public void setPositionData(string newName, string newValue, Sprite driver_number)
        {
            name_texts.text = newName;
            // A dash is put before the value, so "12" shows as "- 12".
            requirement_value_texts.text = "- " + newValue;
            driver_numbers.sprite = driver_number;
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

        private void set_highlight(bool selected)
        {
        }

        public bool IsSelected()
        {
            return isSelected;
        }

        /// <summary>
        /// This row is never selectable.
        /// </summary>
        bool IListElement.IsSelectable() { return false; }

        #endregion
    }
}
