/*
 * Builds and drives the horizontal list of scenario packs the player picks challenges from. On
 * init, each pack from ScenarioWarehouse becomes a card with its name, icon and a
 * completed-of-unlocked count. The list is then padded with blank cards up to the controller's
 * visible size and handed to the list controller. Each card carries an EventOrShop payload, which
 * the handler reads through the registered GetSelectedPayload request; SelectLeft and SelectRight
 * move the list.
 */
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace DORNEMEX.UI.Screens.Challenge_MachSourceSelection
{
    public class Challenge_MachSourceSelection : AMachScreen
    {
        [SerializeField]
        private MachChallengeSourceSelectionHorizontalListController m_source_list;

        [SerializeField]
        Mach_ChallengePackStatusButton m_button_prefab;

        [SerializeField]
        Sprite m_store_button_image;

        [SerializeField]
        Transform m_button_attach_point;

        /// <summary>
        /// Card payload. A real pack has scenario_pack set and is_store false; the store card has a
        /// null pack and is_store true. Blank filler cards have neither, and the handler maps them
        /// to neither SELECT_CHALLENGE nor STORE.
        /// </summary>
        public class EventOrShop
        {
            public IScenarioPack scenario_pack;
            public bool is_store;
        }

        IEnumerator select_left()
        {
            yield return m_source_list.SelectLeft();
        }

        IEnumerator select_right()
        {
            yield return m_source_list.SelectRight();
        }


        /// <summary>
        /// The status string goes into the second text slot; the two remaining text slots are left
        /// empty.
        /// </summary>
        MachBasicListDataElement make_challenge_card_data(string title, string challenges_status, Sprite track_logo, EventOrShop payload)
        {
            var retVal = new MachBasicListDataElement(title, challenges_status, string.Empty, string.Empty, track_logo);

            retVal.SetPayload<EventOrShop>(payload);

            return retVal;
        }

        /// <summary>
        /// Builds the store card with a null pack and is_store true, which the handler maps to the
        /// STORE result.
        /// </summary>
        MachBasicListDataElement make_store_card_data()
        {
            EventOrShop payload = new EventOrShop();
            payload.scenario_pack = null;
            payload.is_store = true;

            var retVal = new MachBasicListDataElement("ADDITIONAL CONTENT", string.Empty, "(More Packs Available for Purchase)", string.Empty, m_store_button_image);

            retVal.SetPayload<EventOrShop>(payload);

            return retVal;
        }

        /// <summary>
        /// Filler card with empty texts, no sprite and a payload that matches neither a pack nor
        /// the store.
        /// </summary>
        MachBasicListDataElement make_blank_challenge_card_data()
        {
            EventOrShop payload = new EventOrShop();
            payload.scenario_pack = null;
            payload.is_store = false;

            var retVal = new MachBasicListDataElement(string.Empty, string.Empty, string.Empty, string.Empty, null, true, false, false);

            retVal.SetPayload<EventOrShop>(payload);

            return retVal;
        }


        /// <summary>
        /// Instantiates a card display under m_button_attach_point without keeping its world
        /// position, then resets its position and scale.
        /// </summary>
        Mach_ChallengePackStatusButton make_challenge_card_display()
        {
            var retVal = Instantiate(m_button_prefab, m_button_attach_point, false);
            retVal.transform.position = Vector3.zero;
            retVal.transform.localScale = Vector3.one;

            return retVal;
        }

        /// <summary>
        /// Padding example: with 3 packs and a visible size of 5, 2 blank cards are appended; with
        /// 6 packs, none are. The completed count includes every scenario the scenario manager
        /// reports complete, whether or not it is unlocked. The total counts only unlocked
        /// scenarios.
        /// </summary>
        void init_season_schedule()
        {
            int number_of_packs = ScenarioWarehouse.GetNumScenarioPacks();

            var data_list = new List<MachBasicListDataElement>();
            var display_list = new List<Mach_ChallengePackStatusButton>();

            for (int i = 0; i < number_of_packs; i++)
            {
                var scenario_pack = ScenarioWarehouse.GetScenarioPack(i);

                EventOrShop payload = new EventOrShop();
                payload.scenario_pack = scenario_pack;
                payload.is_store = false;

                int completedChallenges = 0;
                int totalChallenges = 0;

                // Standard and other sets are tallied by the same loop body, so the card text does
                // not depend on the set.
                if (scenario_pack.scenarioSet != ScenarioSet.Standard)
                {
                    for (int s = 0; s < scenario_pack.GetNumberOfScenarios(); ++s)
                    {
                        if (scenario_pack.IsScenarioUnlocked(s))
                        {
                            totalChallenges++;
                        }

                        if (GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(scenario_pack.id, s))
                        {
                            completedChallenges++;
                        }
                    }
                }
                else
                {
                    totalChallenges = 0;
                    for (int s = 0; s < scenario_pack.GetNumberOfScenarios(); ++s)
                    {
                        if (scenario_pack.IsScenarioUnlocked(s))
                        {
                            totalChallenges++;
                        }

                        if (GSProxy.gameState.GetScenarioManager().IsScenarioCompleted(scenario_pack.id, s))
                        {
                            completedChallenges++;
                        }

                    }
                }


                // Produces text such as "2 of 5 Completed".
                var data = make_challenge_card_data(scenario_pack.packName, completedChallenges.ToString() + " of " + totalChallenges.ToString() + " Completed", scenario_pack.packIcon, payload);

                data_list.Add(data);
            }

            if (data_list.Count < m_source_list.GetVisibleListSize())
            {
                int filler = m_source_list.GetVisibleListSize() - data_list.Count;

                for (int i = 0; i < filler; ++i)
                {
                    data_list.Add(make_blank_challenge_card_data());
                }
            }

            // One display is created per visible slot, however many data entries exist.
            for (int i = 0; i < m_source_list.GetVisibleListSize(); ++i)
            {
                display_list.Add(make_challenge_card_display());
            }

            // Selection starts on the first entry. This needs a non-empty list, which the padding
            // guarantees whenever the visible size is positive.
            IMachMenuButtonDisplayable first_item = data_list[0];
            string id = first_item.GetId();
            m_source_list.Initialize(data_list, id, m_anim_system);
        }


        EventOrShop get_selected_payload()
        {
            return m_source_list.GetSelectedPayload<EventOrShop>();
        }


        /// <summary>
        /// The list is built before the message handlers are registered, so GetSelectedPayload
        /// reads an already initialized list.
        /// </summary>
        protected override void mach_init()
        {
            init_season_schedule();

            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterRequest<EventOrShop>("GetSelectedPayload", get_selected_payload);
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return m_source_list.TransitionOn();
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return m_source_list.TransitionOff();
        }

    }
}
