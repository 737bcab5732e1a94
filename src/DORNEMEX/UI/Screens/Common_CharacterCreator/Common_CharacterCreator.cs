/*
 * Character-creator screen. It builds a fixed vertical list of appearance settings, changes the
 * main camera's field of view while shown, and places a character model at a fixed pose. A handler
 * drives it through messages registered in mach_init: list moves, payload and selection queries, a
 * save point for change detection, showing or hiding the facial-hair rows, and setting slider
 * ranges and values. Transition on changes the field of view before playing its animation.
 * Transition off plays its animation, then destroys the backdrop and lights and restores the
 * stored field of view, so the two transitions are meant to run as a pair.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;

namespace DORNEMEX.UI.Screens.Common_CharacterCreator
{
	public class Common_CharacterCreator : AMachScreen
	{
		[SerializeField]
		MachBasicVerticalListController m_character_creator_settings_controller = null;
        [SerializeField]
		Animator m_screen_animator = null;
        /// <summary>
        /// Both backdrop and Lights are destroyed by cleanup_stage. After a transition off they are
        /// gone, and a later transition on does not recreate them.
        /// </summary>
        [SerializeField]
        UnityEngine.Canvas backdrop = null;
        [SerializeField]
        GameObject Lights = null;


        //stored original values for cleanup
        private float m_white_point_original;
        private float m_exposure_compensation_original;
        /// <summary>
        /// Written by setup_stage and read back by cleanup_stage, so setup must run before cleanup
        /// for the camera to be restored correctly.
        /// </summary>
        private float m_fov_original;
        private bool m_depth_of_field_original;
        
        static readonly float WHITE_POINT_VAL = 7.47f;
        static readonly float EXPOSER_COMPENSATION_VAL = -1.6f;
        /// <summary>
        /// Field of view in degrees applied to Camera.main for as long as the screen is shown.
        /// </summary>
        static readonly float FOV_VAL = 20f;

		/// <summary>
		/// Together with m_character_look_at_vector this sets only the facing direction. The model
		/// itself is put at m_character_position.
		/// </summary>
		Vector3 m_character_start_position = new Vector3( -126.9302f, 0.5811819f, -13.03328f );
		Vector3 m_character_position = new Vector3( -127.147f, -1.087f, -13.01f );
		Vector3 m_character_look_at_vector = new Vector3(-126.3f, 0.6f, -14.1f);

		/// <summary>
		/// Both animators are created in mach_init, so the transitions depend on mach_init having
		/// run.
		/// </summary>
		DORNEMEXAnimator paint_kit_transition_on;
        DORNEMEXAnimator paint_kit_transition_off;

		IEnumerator select_up()
		{
			yield return m_character_creator_settings_controller.SelectUp();
		}

		IEnumerator select_down()
		{
			yield return m_character_creator_settings_controller.SelectDown();
		}

		IEnumerator select_left()
		{
			yield return m_character_creator_settings_controller.SelectLeft();
			// Runs only after the list has finished its move.
			update_char();
		}

		IEnumerator select_right()
		{
			yield return m_character_creator_settings_controller.SelectRight();
			update_char();
		}

		void update_char()
		{

		}

		/// <summary>
		/// Payload for SetSliderMaxAndValue. m_menu_option is the row id, m_total_values the number
		/// of choices, and m_cur_value the choice to select, passed on as its string id.
		/// </summary>
		public class SliderValueSetter
		{
			public string m_menu_option;
			public int m_total_values;
			public int m_cur_value;

			public SliderValueSetter(string menu_option, int total_values, int cur_value)
			{
				m_menu_option = menu_option;
				m_total_values = total_values;
				m_cur_value = cur_value;
			}
		}

		/// <summary>
		/// Payload for SetValue. It only selects a choice and leaves the row's visibility and
		/// choice count as they are.
		/// </summary>
		public class SwitchValueSetter
		{
			public string m_menu_option;
			public int m_cur_value;

			public SwitchValueSetter(string menu_option, int cur_value)
			{
				m_menu_option = menu_option;
				m_cur_value = cur_value;
			}
		}


		int get_payload_by_id(string id)
		{
			// The payload is read as an int from the row whose id is given.
			return m_character_creator_settings_controller.GetPayloadById<int>(id);
		}

		string get_current_menu_selection()
		{
			return m_character_creator_settings_controller.GetCurrentSelectedID();
		}

		/// <summary>
		/// Builds every row and category once and hands them to the controller with the first row
		/// selected. Where two strings are passed, the first is the id that the ById calls use and
		/// the second is the indented label. This keeps ids such as "Facial Hair Style" distinct
		/// from the Hair row, whose id is the label "  Style" itself.
		/// </summary>
		void init_settings_controller()
		{
			List<MachVListSubDataElement> items = new List<MachVListSubDataElement>();

			
			string[] gender_options = new string[] {"Male", "Female"};
			// The two named gender choices. Like every row, it starts on the choice with id "0".
			items.Add(MachDataElementUtil.MakeVListSubDataElement("Gender", MachDataElementUtil.CreateControlNodes(gender_options),"0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("Body", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			// Category rows have no sub control. Their name serves as their id, which is how
			// hide_facial_hair finds "Facial Hair".
			items.Add(MachDataElementUtil.MakeVListCategory("Hair"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("  Style", MachDataElementUtil.CreateControlNodes(0, 100, 1), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("  Color", MachDataElementUtil.CreateControlNodes(0, 100, 1), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("Head Shape", MachDataElementUtil.CreateControlNodes(0, 100, 1), "0"));
			items.Add(MachDataElementUtil.MakeVListCategory("Facial Hair"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("Facial Hair Style", "  Style", MachDataElementUtil.CreateControlNodes(0, 100, 1), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("Facial Hair Color", "  Color", MachDataElementUtil.CreateControlNodes(0, 100, 1), "0"));
			items.Add(MachDataElementUtil.MakeVListCategory("Eye Brow"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("Eye Brow Shape", "  Shape", MachDataElementUtil.CreateControlNodes(0, 100, 1), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("Eye Brow Color", "  Color", MachDataElementUtil.CreateControlNodes(0, 100, 1), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("Skin Tone", MachDataElementUtil.CreateControlNodes(0, 100, 1), "0"));
			items.Add(MachDataElementUtil.MakeVListCategory("Nose"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("  Tip", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("  Nostril", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("  Bridge", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("Nose Length", "  Length", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			items.Add(MachDataElementUtil.MakeVListCategory("Chin"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("  Width", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("Chin Length", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			items.Add(MachDataElementUtil.MakeVListCategory("Cheek"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("  Fullness", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("  Bones", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			items.Add(MachDataElementUtil.MakeVListCategory("Mouth"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("  Upper Lip", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("  Lower Lip", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("Eye Color", MachDataElementUtil.CreateControlNodes(0, 100, 1), "0"));
			items.Add(MachDataElementUtil.MakeVListCategory("Brow"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("  Height", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			items.Add(MachDataElementUtil.MakeVListSubDataElement("  Ridge", MachDataElementUtil.CreateControlNodes(-100, 100, 20), "0"));
			items.Add(MachDataElementUtil.MakeVListCategory("Buffer Bar 1"));
			items.Add(MachDataElementUtil.MakeVListCategory("Buffer Bar 2"));
			items.Add(MachDataElementUtil.MakeVListCategory("Buffer Bar 3"));
			items.Add(MachDataElementUtil.MakeVListCategory("Buffer Bar 4"));
			items.Add(MachDataElementUtil.MakeVListCategory("Buffer Bar 5"));
			items.Add(MachDataElementUtil.MakeVListCategory("Buffer Bar 6"));
			items.Add(MachDataElementUtil.MakeVListCategory("Buffer Bar 7"));
			items.Add(MachDataElementUtil.MakeVListCategory("Buffer Bar 8"));
			items.Add(MachDataElementUtil.MakeVListCategory("Buffer Bar 9"));
			items.Add(MachDataElementUtil.MakeVListCategory("Buffer Bar 10"));
			
			// items[0] is the Gender row, so the list opens with Gender selected.
			IMachMenuButtonDisplayable cur_item = items[0];
			string current_id = cur_item.GetId();
			
			m_character_creator_settings_controller.Initialize(items, current_id, m_anim_system);
		}

		protected override IEnumerator mach_transition_on()
		{
			// The field of view is changed before the animation starts, so the screen animates in
			// with the new view already set.
			setup_stage();
			update_char();
			yield return m_anim_system.PlayTransition(paint_kit_transition_on, false);
		}

		protected override IEnumerator mach_transition_off()
		{
			yield return m_anim_system.PlayTransition(paint_kit_transition_off, false);
			// Runs after the off animation has finished, so the backdrop and lights stay in place
			// while it plays.
			cleanup_stage();
		}

		/// <summary>
		/// Used for the Facial Hair category header: it is shown and enabled but cannot be
		/// selected.
		/// </summary>
		void set_as_visible_but_not_selectable(string id)
		{
			m_character_creator_settings_controller.SetIsEnabledById(id, true);
			m_character_creator_settings_controller.SetIsSelectableById(id, false);
			m_character_creator_settings_controller.SetIsVisibleById(id, true);
		}

		void set_as_visible(string id)
		{
			m_character_creator_settings_controller.SetIsEnabledById(id, true);
			m_character_creator_settings_controller.SetIsSelectableById(id, true);
			m_character_creator_settings_controller.SetIsVisibleById(id, true);
		}

		/// <summary>
		/// Disables the row, makes it unselectable and hides it all at once, so a hidden row cannot
		/// stay selectable.
		/// </summary>
		void set_as_hidden(string id)
		{
			m_character_creator_settings_controller.SetIsEnabledById(id, false);
			m_character_creator_settings_controller.SetIsSelectableById(id, false);
			m_character_creator_settings_controller.SetIsVisibleById(id, false);
		}
		
		/// <summary>
		/// Hides the category header together with both of its rows. The scroll window is reset
		/// after the visibility changes, as it is in show_facial_hair and set_slider_value.
		/// </summary>
		void hide_facial_hair()
		{
			set_as_hidden("Facial Hair");
			set_as_hidden("Facial Hair Style");
			set_as_hidden("Facial Hair Color");
			m_character_creator_settings_controller.ResetScrollWindow();
		}

		void show_facial_hair()
		{
			set_as_visible_but_not_selectable("Facial Hair");
			set_as_visible("Facial Hair Style");
			set_as_visible("Facial Hair Color");
			m_character_creator_settings_controller.ResetScrollWindow();
		}

		void mark_list_savepoint()
		{
			// Records the list's current state. HaveMadeChanges compares against it, so
			// MarkListSavepoint must be sent first.
			m_character_creator_settings_controller.SaveSnapshot();
		}

		bool have_made_changes()
		{
			return m_character_creator_settings_controller.ChangedFromSnapshot();
		}

		/// <summary>
		/// A row is shown only when it has more than one choice. Example: ("  Style", 5, 2) shows
		/// the row with 5 choices and selects id "2". ("  Style", 1, 0) or a total of 0 hides the
		/// row. m_cur_value is not range-checked here.
		/// </summary>
		void set_slider_value(SliderValueSetter val_setter)
		{
			if( val_setter.m_total_values > 1 )
			{
				set_as_visible(val_setter.m_menu_option);
				m_character_creator_settings_controller.SetSubControlNumberOfChoices(val_setter.m_menu_option, val_setter.m_total_values);
				m_character_creator_settings_controller.SetSubControlSelectedById(val_setter.m_menu_option, val_setter.m_cur_value.ToString());
			}
			else
			{
				set_as_hidden(val_setter.m_menu_option);
			}

			m_character_creator_settings_controller.ResetScrollWindow();
		}

		void set_value(SwitchValueSetter val_setter)
		{
			m_character_creator_settings_controller.SetSubControlSelectedById(val_setter.m_menu_option, val_setter.m_cur_value.ToString());
		}
		
		/// <summary>
		/// The list is filled before any handler is registered. Immediate actions run as plain
		/// methods, while the others are coroutines the caller yields on.
		/// </summary>
		protected override void mach_init()
		{
			init_settings_controller();

			m_msg_handler_registry.RegisterAction("SelectUp", select_up);
			m_msg_handler_registry.RegisterAction("SelectDown", select_down);
			m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
			m_msg_handler_registry.RegisterAction("SelectRight", select_right);
			// Takes a row id and returns that row's int payload.
			m_msg_handler_registry.RegisterRequest<string, int>("GetPayloadById", get_payload_by_id);

			m_msg_handler_registry.RegisterImmediateAction("MarkListSavepoint", mark_list_savepoint);
			m_msg_handler_registry.RegisterRequest<bool>("HaveMadeChanges", have_made_changes);
			m_msg_handler_registry.RegisterRequest<string>("CurrentSelection", get_current_menu_selection);
			// The handler passes the character GameObject, which place_character moves and turns
			// to the fixed pose.
			m_msg_handler_registry.RegisterImmediateAction<GameObject>("PlaceCharacter", place_character);

			m_msg_handler_registry.RegisterImmediateAction("HideFacialHair", hide_facial_hair);
			m_msg_handler_registry.RegisterImmediateAction("ShowFacialHair", show_facial_hair);

			m_msg_handler_registry.RegisterImmediateAction<SliderValueSetter>("SetSliderMaxAndValue", set_slider_value);
			m_msg_handler_registry.RegisterImmediateAction<SwitchValueSetter>("SetValue", set_value);

			// These two animator state names are what the transitions play.
			paint_kit_transition_on = new DORNEMEXAnimator(m_screen_animator, "CharacterCreator_TransitionOn", false);
			paint_kit_transition_off = new DORNEMEXAnimator(m_screen_animator, "CharacterCreator_TransitionOff", false);
		}

        void setup_stage()
        {
            // Camera.main is null when no enabled camera is tagged MainCamera, and the next line
            // would then throw.
            var MainCamera = Camera.main;

            m_fov_original = MainCamera.fieldOfView;
            MainCamera.fieldOfView = FOV_VAL;
        }

        void cleanup_stage()
        {
            var MainCamera = Camera.main;
            
            // destroy the backdrop
            if (backdrop != null)
            {
                // Destroys the Canvas's whole GameObject, not only the Canvas component. Unity
                // carries out Destroy at the end of the frame.
                GameObject.Destroy(backdrop.gameObject);
            }
            // destroy the lights
            if (Lights != null)
            {
                GameObject.Destroy(Lights);
            }
            // redo original camera view
            MainCamera.fieldOfView = m_fov_original;
        }

		void place_character( GameObject character )
		{
			// The direction comes from the start position to the look-at point, not from the
			// placement position: (-126.3+126.9302, 0.6-0.5811819, -14.1+13.03328) = (0.6302,
			// 0.0188181, -1.06672). That points mostly along -Z and +X with a slight upward tilt,
			// because y is not zeroed.
			Vector3 character_direction = m_character_look_at_vector - m_character_start_position;

			character.transform.position = m_character_position;
			// LookRotation turns the model's local +Z axis along that direction, with world up as
			// the up reference.
			character.transform.rotation = Quaternion.LookRotation( character_direction );

		}

	}
}
