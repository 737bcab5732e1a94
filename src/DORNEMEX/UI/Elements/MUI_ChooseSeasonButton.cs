/*
 * Shows a season to choose, with title, length, logo and licence boxes, and drives its own
 * animator each frame from the shared selection store. Disabled wins over everything else, a
 * button that is the stored selection plays Highlighted, and any other plays Normal. OnSelect
 * writes this element's ID into the store, and the next Update applies the highlight. Disable is
 * one-way: after it, the button is not selectable, shows the licence-required box, and ignores
 * select, deselect and interaction.
 */
#region

using System.Collections.Generic;
using DORNEMEX.Input;
using DORNEMEX.UI;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace DORNEMEX.UI.Elements {
	public class MUI_ChooseSeasonButton : AIntButtonElement, IListElement {
	    private bool isSelected;

        [SerializeField]
	    private bool m_is_selectable = true;
	    private Animator m_anim = null;

	    #region Initialize

	    [SerializeField]
	    private Text m_title_text;
	    [SerializeField]
	    private Text m_length_text;
	    [SerializeField]
	    private Image m_season_logo;

		[SerializeField]
		private GameObject m_full_highlight;
		[SerializeField]
		private GameObject m_short_highlight;

		[SerializeField]
		private GameObject m_place_box;
		[SerializeField]
		private Text m_place_text;
		[SerializeField]
		private Text m_races_text;

		[SerializeField]
		private Image m_lisence_icon;
		[SerializeField]
		private Text m_sp_required;
		[SerializeField]
		private GameObject m_lisence_required_box;
        #endregion
	    private bool m_is_disabled = false;

	    protected override void Element_Awake() {
	        // Update and Disable use m_anim with no null check, so the GameObject needs an
	        // Animator.
	        m_anim = GetComponent<Animator>();
			// The licence-required box starts hidden, and only Disable shows it.
			m_lisence_required_box.SetActive(false);
	    }

		public void setButtonId( int id ) 
		{
			SetElementValueExplicitly( id );
		}

		/// <summary>
		/// Copies the provider's championship seasons into a list sized to their count, then sorts
		/// it with SeasonInfo.SortBySeasonOrder.
		/// </summary>
		private List<ISeasonInfo> fill_season_list()
		{
			ISeasonList infos = GameState.GSProxy.gameState.GetGameDataProvider().championshipSeasonList;
			List<ISeasonInfo> seasons = new List<ISeasonInfo>(infos.Count);
			foreach (ISeasonInfo info in infos)
			{
				seasons.Add(info);
			}
			seasons.Sort(SeasonInfo.SortBySeasonOrder);
			return seasons;
		}

	    protected override void Element_Start()
	    {
			
	    }

        private void Update()
        {
            // This check comes first, so a disabled button never highlights or accepts input.
            if (m_is_disabled)
            {
                m_anim.Play("Disabled");
                return;
            }

            if (GetSelectionID() == UIScreenHistory.Instance.SelectionStorageGetSelected())
            {
                m_anim.Play("Highlighted");
                if (DORNEMEX_ControllerInput.GetButtonDown(gameObject, GameDigitalControlType.UI_ACCEPT))
                {
                    OnInteraction();
                }
            }
            else
            {
                m_anim.Play("Normal");
            }
        }

        public void OnSelect()
        {
            if (!m_is_disabled)
            {
                // The store is the state that Update reads, so this write is what brings the
                // highlight.
                UIScreenHistory.Instance.SelectionStorageSetSelected(GetSelectionID());
            }
        }

        public void OnDeselect()
        {
            if (!m_is_disabled)
            {
                m_anim.Play("Normal");
            }
        }

        public void OnInteraction()
        {
            if (!m_is_disabled)
            {
                OnInteractionEvent();
                // The sound plays after the interaction event, and only while the button is
                // enabled.
                UISoundPlayer.PlayAction();
            }
        }

		public bool IsSelected() { return isSelected; }

        public void Disable()
        {
            m_is_selectable = false;
            m_is_disabled = true;
            m_lisence_required_box.SetActive(true);
            m_anim.Play("Disabled");
        }

        /// <summary>
        /// Gives the base element class the same disabled state that the local checks use.
        /// </summary>
        protected override bool m_disabled { get { return m_is_disabled; } }

        bool IListElement.IsSelectable() { return m_is_selectable; }
	}
}
