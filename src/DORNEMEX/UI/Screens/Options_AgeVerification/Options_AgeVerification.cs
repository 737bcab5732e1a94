/*
 * Screen for picking a date of birth from three rows (month, day and year) in a vertical list
 * controller. The handler reaches it only through named messages: move actions, reads of the
 * chosen month, day and year, and "SetDayList". That last action resizes the day row to fit the
 * chosen month and year. The rows start at the default birthday from AgeGate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Screens.Popups.MachPopup;
using UnityEngine;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Options_AgeVerification
{
    public class Options_AgeVerification : AMachScreen
    {
        [SerializeField]
        MachBasicVerticalListController                 m_race_settings_controller;
        /// <summary>
        /// Ids for the three rows. The same strings select rows when building the list and when
        /// reading payloads back.
        /// </summary>
        const string                                    MONTH_ID  = "Month";
        const string                                    DAY_ID  = "Day";
        const string                                    YEAR_ID = "Year";

        [SerializeField]
        Animator                                        m_anim;
        const string                                    ANIM_TRANSITION_ON          = "TransitionOn";
        const string                                    ANIM_TRANSITION_OFF        = "TransitionOff";

        IEnumerator select_up()
        {
            yield return m_race_settings_controller.SelectUp();
        }
        IEnumerator select_down()
        {
            yield return m_race_settings_controller.SelectDown();
        }
        IEnumerator select_left()
        {
            yield return m_race_settings_controller.SelectLeft();
        }
        IEnumerator select_right()
        {
            yield return m_race_settings_controller.SelectRight();
        }
        int get_payload_by_id(string id)
        {
            return m_race_settings_controller.GetPayloadById<int>(id);
        }
        /// <summary>
        /// The month row's payload is a zero-based index into month_key, so it gets 1 added here.
        /// For example, "March" has payload 2 and gives month 3. The initial selection subtracts 1
        /// in the opposite direction.
        /// </summary>
        int get_month()
        {
            return m_race_settings_controller.GetPayloadById<int>(MONTH_ID) + 1;
        }
        int get_day()
        {
            return m_race_settings_controller.GetPayloadById<int>(DAY_ID);
        }
        int get_year()
        {
            return m_race_settings_controller.GetPayloadById<int>(YEAR_ID);
        }
        /// <summary>
        /// Sets the number of choices in the day row to the length of the chosen month. For
        /// example, February 2024 gives 29 and February 2023 gives 28. Keeping the day inside this
        /// range matters because the handler builds a DateTime from these values, and a day past
        /// the end of the month would make that constructor throw.
        /// </summary>
        IEnumerator set_day_list()
        {
            var max_day = DateTime.DaysInMonth(get_year(), get_month());

            m_race_settings_controller.SetSubControlNumberOfChoices(DAY_ID, max_day);
            yield break;
        }
        void init_settings_controller()
        {
            String[] month_key = new string[] {
                "January",
                "February",
                "March",
                "April",
                "May",
                "June",
                "July",
                "August",
                "September",
                "October",
                "November",
                "December"
            };

            List<MachVListSubDataElement> data_source = new List<MachVListSubDataElement>();

            var birthday = AgeGate.GetDefaultBirthday();

            data_source.Add(MachDataElementUtil.MakeVListSubDataElement(MONTH_ID, MachDataElementUtil.CreateControlNodes(month_key), (birthday.Month - 1).ToString()));
            // The day row starts with the full 1–31 range. The handler's first "SetDayList" call
            // trims it to fit the default month and year.
            data_source.Add(MachDataElementUtil.MakeVListSubDataElement(DAY_ID, MachDataElementUtil.CreateControlNodes(1, 31, 1), birthday.Day.ToString()));
            // Offers 126 years, from 125 years before the default birthday's year up to that year,
            // with the default year selected.
            data_source.Add(MachDataElementUtil.MakeVListSubDataElement(YEAR_ID, MachDataElementUtil.CreateControlNodes(birthday.Year-125, birthday.Year, 1), birthday.Year.ToString()));

            // The month row is listed first, so it gets the initial focus.
            var initial_selection_id = data_source[0].GetId();
            m_race_settings_controller.Initialize(data_source, initial_selection_id, m_anim_system);
        }
        protected override void mach_init()
        {
            init_settings_controller();
            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterRequest<string, Int32>("GetPayloadById", get_payload_by_id);
            m_msg_handler_registry.RegisterRequest<Int32>("GetMonth", get_month);
            m_msg_handler_registry.RegisterRequest<Int32>("GetDay", get_day);
            m_msg_handler_registry.RegisterRequest<Int32>("GetYear", get_year);
            m_msg_handler_registry.RegisterAction("SetDayList", set_day_list);
        }
        protected override IEnumerator mach_transition_on()
        {
            // Runs the base transition first and then the animator's TransitionOn state. The
            // transition off uses the same order.
            yield return base.mach_transition_on();
            var transition_on = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_ON, false);
            yield return m_anim_system.PlayTransition(transition_on, false);
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();
            var transition_off = new DORNEMEXAnimator(m_anim, ANIM_TRANSITION_OFF, false);
            yield return m_anim_system.PlayTransition(transition_off, false);
        }
    }
}
