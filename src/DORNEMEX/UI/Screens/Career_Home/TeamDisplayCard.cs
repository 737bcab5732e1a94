/*
 * Shows one team slot on the career home screen as a card that switches between a team view and
 * several no-team overlays. SetState chooses which object groups are active and, for no-team
 * states, sets the canvas alpha and the big text. The remaining setters fill logos, stars, roster
 * headshots and the contract count, which are seen only in the states that show those objects.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_Home {
    public class TeamDisplayCard : MonoBehaviour {

        /// <summary>
        /// Objects shown only in the TEAM state.
        /// </summary>
        [SerializeField] GameObject[] m_team_displays;
        /// <summary>
        /// Objects shown in every state except TEAM.
        /// </summary>
        [SerializeField] GameObject[] m_no_team_displays;
        /// <summary>
        /// Faded to PARTIAL_ON_ALPHA for unavailable or unassigned slots, and fully opaque for the
        /// other no-team states.
        /// </summary>
        [SerializeField] CanvasGroup[] m_no_team_canvases;
        [SerializeField] GameObject m_contract_display;
        [SerializeField] Text m_contract_text;
        [SerializeField] GameObject m_waiting_display;
        [SerializeField] GameObject m_hotseat_display;
        [SerializeField] GameObject m_big_text_display;
        [SerializeField] Text m_big_text_text;
        [SerializeField] Image m_team_logo;
        /// <summary>
        /// Every image in this array gets the same league sprite.
        /// </summary>
        [SerializeField] Image[] m_league_logo;
        [SerializeField] Image m_model_logo;
        [SerializeField] StarDisplay m_stars;
        /// <summary>
        /// A fixed pool of headshot slots: SetRoster shows as many as it is given and hides the
        /// rest.
        /// </summary>
        [SerializeField] GameObject[] m_headshots;

        private const float FULL_ON_ALPHA       = 1.00f;
        private const float PARTIAL_ON_ALPHA    = .58f;

        public enum DisplayState {
            TEAM,
            CONTRACT,
            UNAVAILABLE,
            WATING_FOR_OFFER,
            HOTSEAT_AVAILABLE,
            UNASSIGNED,
            MAX
        }

        /// <summary>
        /// Object visibility is set first for every state, then the switch adjusts the text and the
        /// alpha. TEAM leaves the canvas alphas as they were.
        /// </summary>
        public void SetState(DisplayState display_state) {
            foreach(GameObject display in m_team_displays) {
                display.SetActive(display_state == DisplayState.TEAM);
            }
            foreach(GameObject display in m_no_team_displays) {
                display.SetActive(display_state != DisplayState.TEAM);
            }
            m_contract_display.SetActive(display_state == DisplayState.CONTRACT);
            m_waiting_display.SetActive(display_state == DisplayState.WATING_FOR_OFFER);
            m_hotseat_display.SetActive(display_state == DisplayState.HOTSEAT_AVAILABLE);
            // UNASSIGNED and UNAVAILABLE both use the big text panel and differ only in its text.
            m_big_text_display.SetActive(display_state == DisplayState.UNASSIGNED || display_state == DisplayState.UNAVAILABLE);


            switch(display_state) {
                case DisplayState.TEAM:
                    //Do Nothing
                    break;
                case DisplayState.CONTRACT:
                    foreach(CanvasGroup canvas in m_no_team_canvases) {
                        canvas.alpha = FULL_ON_ALPHA;
                    }
                    break;
                case DisplayState.UNAVAILABLE:
                    m_big_text_text.text = "(UNAVAILABLE)";
                    foreach(CanvasGroup canvas in m_no_team_canvases) {
                        canvas.alpha = PARTIAL_ON_ALPHA;
                    }
                    break;
                case DisplayState.WATING_FOR_OFFER:
                    foreach(CanvasGroup canvas in m_no_team_canvases) {
                        canvas.alpha = FULL_ON_ALPHA;
                    }
                    break;
                case DisplayState.HOTSEAT_AVAILABLE:
                    foreach(CanvasGroup canvas in m_no_team_canvases) {
                        canvas.alpha = FULL_ON_ALPHA;
                    }
                    break;
                case DisplayState.UNASSIGNED:
                    m_big_text_text.text = "UNASSIGNED";
                    foreach(CanvasGroup canvas in m_no_team_canvases) {
                        canvas.alpha = PARTIAL_ON_ALPHA;
                    }
                    break;
                case DisplayState.MAX:
                    //UNUSED
                    break;
            }
        }

        public void SetTeamLogo(Sprite logo) {
            m_team_logo.sprite = logo;
        }

        public void SetLeagueLogo(Sprite logo) {
            foreach(Image league_logo in m_league_logo) {
                league_logo.sprite = logo;
            }
        }

        public void SetModelLogo(Sprite logo) {
            m_model_logo.sprite = logo;
        }

        public void SetStars(int star_count) {
            m_stars.SetStars(star_count);
        }

        /// <summary>
        /// Shows the first headshots.Count slots with their sprites and hides the rest, so
        /// headshots.Count must not exceed m_headshots.Length. Example: two sprites with four slots
        /// show slots 0 and 1 and hide slots 2 and 3.
        /// </summary>
        public void SetRoster(List<Sprite> headshots) {
            int i = 0;
            for(; i < headshots.Count; i ++) {
                m_headshots[i].SetActive(true);
                // Finds the Image on the slot object or on one of its children.
                var image = m_headshots[i].GetComponentInChildren<Image>();
                image.sprite = headshots[i];
            }

            for(; i < m_headshots.Length; i ++) {
                m_headshots[i].SetActive(false);
            }
        }

        /// <summary>
        /// Uses the singular only for a count of exactly one: 1 gives "1 TEAM AVAILABLE", while 0
        /// or 2 give "0 TEAMS AVAILABLE" or "2 TEAMS AVAILABLE".
        /// </summary>
        public void SetContractCount(int count) {
            if (count == 1) {
                m_contract_text.text = count.ToString() + " TEAM AVAILABLE";
            }
            else {
                m_contract_text.text = count.ToString() + " TEAMS AVAILABLE";
            }
        }
    }
}
