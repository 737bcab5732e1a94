/*
 * A screen with one vertical-list setting for choosing the player's win jingle, exposed to its
 * handler through named messages: SelectLeft and SelectRight move the choice, and GetJingle
 * returns the selected node's payload. On init the list is filled from all available jingles,
 * starting at the player's current one, and both transition animations are delegated to the list
 * controller.
 */
using System.Collections;
using UnityEngine;

using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements.MachElements;
using System.Collections.Generic;

namespace DORNEMEX.UI.Screens.Common_MachWinJingle {
    #region SCREEN
    public class Common_MachWinJingle : AMachScreen {

        #region MonoBehaviour
        /// <summary>
        /// List controller assigned in the Unity inspector; every command, query and transition
        /// goes through it.
        /// </summary>
        [SerializeField]
        private MachBasicVerticalListController m_sound_settings_controller;
        #endregion MonoBehaviour

        /// <summary>
        /// Used as the element's title, label and lookup id, so get_jingle and
        /// init_settings_controller must agree on it.
        /// </summary>
        private const string JINGLE_ID = "Jingle";

        #region Commands
        private IEnumerator select_left() {
            yield return m_sound_settings_controller.SelectLeft();
        }

        private IEnumerator select_right() {
            yield return m_sound_settings_controller.SelectRight();
        }
        #endregion Commands

        #region Queries
        /// <summary>
        /// Returns the payload of the Jingle element's selected node, which create_control_nodes
        /// set to the jingle id.
        /// </summary>
        private string get_jingle() {
            return m_sound_settings_controller.GetPayloadById<string>(JINGLE_ID);
        }
        #endregion Queries

        #region Helpers
        /// <summary>
        /// Each node uses the jingle id both as its id and as its payload, with the jingle name as
        /// its label.
        /// </summary>
        private List<MachVListBasicControlNode> create_control_nodes(List<JinglePacket> jingles) {
            List<MachVListBasicControlNode> nodes = new List<MachVListBasicControlNode>();
            for (int i = 0; i < jingles.Count; i++) {
                nodes.Add
                    (new MachVListBasicControlNode
                        (jingles[i].id, jingles[i].name,
                        jingles[i].id));
            }
            return nodes;
        }

        /// <summary>
        /// Produces one node per step from min to max inclusive, numbering ids from 0. For example,
        /// 0, 10, 5 gives labels 0, 5 and 10 with ids 0, 1 and 2.
        /// </summary>
        private List<MachVListBasicControlNode>
            create_slider_control_nodes(int min_value, int max_value, int step_value) {
            List<MachVListBasicControlNode> nodes = new List<MachVListBasicControlNode>();
            int id = 0;
            for (int i = min_value; i <= max_value; i += step_value) {
                nodes.Add(MachDataElementUtil.CreateControlNode(id, i.ToString()));
                id++;
            }
            return nodes;
        }

        private MachVListSubDataElement
            make_data_element(string title, List<MachVListBasicControlNode> values, string selected_id) {
            var element = new MachVListSubDataElement
                (title, title, values, selected_id);
            return element;
        }

        private MachVListCategory make_category(string title) {
            var element = new MachVListCategory(title, title);
            return element;
        }

        /// <summary>
        /// Builds the single Jingle element with the player's current jingle as its selected id,
        /// then initializes the controller with it, JINGLE_ID and the screen's animation system.
        /// </summary>
        private void init_settings_controller() {
            List<MachVListSubDataElement> elements =
                new List<MachVListSubDataElement>();
            elements.Add(
                make_data_element
                    (JINGLE_ID, 
                    create_control_nodes(JinglePlayer.GetAllJingles()),
                    JinglePlayer.GetSelectedPlayerJingle()));

            m_sound_settings_controller.Initialize(elements, JINGLE_ID, m_anim_system);
        }
        #endregion Helpers

        #region AMachScreen implementation
        /// <summary>
        /// Registration names must match the strings the handler sends through DoAction and
        /// GetValue.
        /// </summary>
        protected override void mach_init() {
            init_settings_controller();
            m_msg_handler_registry.RegisterAction("SelectLeft", this.select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", this.select_right);
            m_msg_handler_registry.RegisterRequest<string>("GetJingle", this.get_jingle);
        }

        protected override IEnumerator mach_transition_on() {
            yield return m_sound_settings_controller.TransitionOn();
        }

        protected override IEnumerator mach_transition_off() {
            yield return m_sound_settings_controller.TransitionOff();
        }
        #endregion AMachScreen implementation
    }

    #endregion SCREEN
}
