/*
 * Shows one team's card in a list of offers: league, team and manufacturer logos, driver headshots
 * with car numbers, star ranking, race payout, and either why the team is interested or the
 * standings position it requires. The list passes in an IMachMenuButtonDisplayable through
 * SetData. Its team id, int and bool are read as the team, the required place and the interest
 * flag. SetData and Update both rebuild the card through do_update, so changes in the data show
 * within a frame. The selection callbacks only move the m_is_selected flag, and the IsEnabled,
 * IsSelectable and IsVisible forwarders read m_data, so SetData must come first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Utility;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class MachTeamInterestListDisplayElement : MonoBehaviour, IMachListable<IMachMenuButtonDisplayable>
    {
        //ref
        [SerializeField]
        private Image m_league_logo;
        [SerializeField]
        private Image m_team_logo;
        [SerializeField]
        private Image m_manufacturer_logo;

        [SerializeField]
        private GameObject[] m_headshot_boxes;
        [SerializeField]
        private Image[] m_car_num_images;

        [SerializeField]
        private StarDisplay m_stars;

        [SerializeField]
        private Text m_race_payout;

        [SerializeField]
        private GameObject m_required_display_box;
        [SerializeField]
        private Text m_required_display_text;

        [SerializeField]
        private GameObject m_interested_display_box;
        [SerializeField]
        private Text m_interest_description;
        
        /// <summary>
        /// Kept across SetData calls so a row that was selected stays selected when new data
        /// arrives.
        /// </summary>
        private bool m_is_selected = false;

        private IMachMenuButtonDisplayable m_data;

        private void set_state_to_regular()
        {
        }

        private void set_state_to_disabled()
        {
        }

        private void set_state_to_selected()
        {
            m_is_selected = true;
        }

        /// <summary>
        /// Chooses the disabled or regular look from the data's current enabled flag, then clears
        /// the selection flag; m_data must already be set.
        /// </summary>
        private void set_state_to_deselected()
        {
            if (!m_data.IsEnabled())
            {
                set_state_to_disabled();
            }
            else
            {
                set_state_to_regular();
            }
            m_is_selected = false;
        }
        
        /// <summary>
        /// A null team id leaves every widget as it was, which do_update's empty-data call relies
        /// on. Otherwise the team details come from the career progress held in the game state.
        /// </summary>
        private void update_helper(TeamId team_id, int required_place, bool is_interested)
        {
            if (team_id != null)
            {
                ICareerProgress career_progress = GSProxy.gameState.GetCareerProgress();
                TeamDisplay team_display = career_progress.GetTeamById(team_id);
                m_team_logo.sprite = team_display.teamLogo;
                m_manufacturer_logo.sprite = team_display.manufacturerLogo;
                m_league_logo.sprite = team_display.leagueLogo;
                var members = team_display.members;
                // Walks the headshot slots, filling one per team member and hiding the rest.
                // m_car_num_images is indexed with the same i, so it needs at least as many
                // entries as m_headshot_boxes. With three slots and two members, slots 0 and 1 are
                // shown and slot 2 is hidden; members beyond the slot count are not shown.
                for (int i = 0; i < m_headshot_boxes.Length; ++i)
                {
                    if (i < members.Count)
                    {
                        m_headshot_boxes[i].SetActive(true);
                        // GetComponentInChildren also checks the box itself, so the headshot must
                        // be the first Image found in that box's hierarchy.
                        Image header_image = m_headshot_boxes[i].GetComponentInChildren<Image>();
                        header_image.sprite = PersonaAssetWarehouse.GetHeadshot(members[i]);
                        m_car_num_images[i].gameObject.SetActive(true);
                        m_car_num_images[i].sprite = PersonaAssetWarehouse.GetCarNumberImage(members[i]);
                    }
                    else
                    {
                        m_car_num_images[i].gameObject.SetActive(false);
                        m_headshot_boxes[i].SetActive(false);
                    }
                }
                m_stars.SetStars(team_display.ranking);
                m_race_payout.text = StringUtil.MakeCashString(team_display.payout);
                // Exactly one of the interested and required boxes is active at a time.
                m_interested_display_box.SetActive(is_interested);
                m_required_display_box.SetActive(!is_interested);
                if (is_interested)
                {
                    // A required place of 0 is treated as a completed hot seat rather than a
                    // standings position. Any other value is printed through StringUtil's ordinal
                    // form.
                    if (required_place == 0)
                    {
                        m_interest_description.text = "You have completed a hot seat for this team.";
                    }
                    else
                    {
                        m_interest_description.text = "You are currently higher than " + StringUtil.MakeOrdinalString(required_place) + " position in the standings.";
                    }
                }
                else
                {
                    m_required_display_text.text = "Required Position: " + StringUtil.MakeOrdinalString(required_place);
                    // The description is rewritten here too, though its box is hidden, so it never
                    // keeps a previous team's interest text.
                    m_interest_description.text = "You must finish this season in " + StringUtil.MakeOrdinalString(required_place) + " position or higher for this team to be interested in signing with you.";
                }
            }
        }

        private void do_update()
        {
            if(m_data != null)
            {
                // The data's generic int and bool carry the required place and the interest flag.
                update_helper(m_data.GetTeamId(), m_data.GetInt(), m_data.GetBool());
            }
            else
            {
                update_helper(null, -1, false);
            }
        }
        
        // Update is called once per frame
        void Update()
        {
            do_update();
        }

        // Interface Function Implementations
        void IMachListable<IMachMenuButtonDisplayable>.SetData(IMachMenuButtonDisplayable data)
        {
            m_data = data;

            if (m_data.IsEnabled())
            {
                if (m_is_selected)
                {
                    set_state_to_selected();
                }
                else
                {
                    set_state_to_regular();
                }
            }
            else
            {
                set_state_to_disabled();
            }

            gameObject.SetActive(m_data.IsVisible());
            // Refreshes the card at once instead of waiting for the next Update.
            do_update();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnSelected()
        {
            set_state_to_selected();
        }

        void IMachListable<IMachMenuButtonDisplayable>.OnInteracted()
        {

        }

        void IMachListable<IMachMenuButtonDisplayable>.OnDeselected()
        {
            set_state_to_deselected();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsEnabled()
        {
            return m_data.IsEnabled();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsSelectable()
        {
            return m_data.IsSelectable();
        }

        bool IMachListable<IMachMenuButtonDisplayable>.IsVisible()
        {
            return m_data.IsVisible();
        }
    }
}
