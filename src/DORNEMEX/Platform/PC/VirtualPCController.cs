/*
 * Presents one player's physical PC controllers as a single virtual controller. Each mapping binds
 * a device button or axis to a virtual digital or analog control, and GetState folds every bound
 * input into one VirtualControllerState. Mappings come from the player's saved JSON file, from
 * .devicemap files matched by product id, or from built-in XInput tables. resolve_active_devices
 * then gives each mapping an index that is shared by m_active_controllers and m_states, and
 * GetState reads the packs that Update fills. Rebinding runs as coroutines that snapshot every
 * device, wait for a new press or axis sweep, then add or update a mapping; keyboard Escape aborts
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX.Utility;
using DORNEMEX.Utility.Coroutines;
using System.Collections;
using System;
using DORNEMEX.Globals;
using DORNEMEX.Debug;
using DORNEMEX.Input;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using DORNEMEX.GameState;

namespace DORNEMEX.Platform.PC
{
	/// <summary>
	/// Acts both as an input device registered with InputSys and as the rebinding and persistence
	/// interface used for one player index.
	/// </summary>
	public class VirtualPCController : IMGIInputDevice, IVirtualPCController
	{	
		const int KEYBOARD_ESC_BUTTON_IDX = 1; // PCController.cs
		const string KEYBOARD_PRODUCT_ID = "Keyboard"; // PCController.cs
		
		/// <summary>
		/// Set to "VirtualPCController" followed by the player index, and returned by
		/// IMGIInputDevice.GetName.
		/// </summary>
		readonly string m_name;

		readonly int m_player_idx;

		/// <summary>
		/// Any controller passed to AddController stays here until removed, whether or not it is
		/// connected or has mappings; the mapping capture coroutines scan this list.
		/// </summary>
		List<IPCController> m_controllers; // controllers connected to the system
		/// <summary>
		/// Built by resolve_active_devices in order of first reference by a mapping, so an index
		/// here matches the same index in m_states.
		/// </summary>
		List<IPCController> m_active_controllers; // controllers with mappings
		/// <summary>
		/// Kept parallel to m_active_controllers: each add and remove on one list is mirrored on
		/// the other at the same position.
		/// </summary>
		List<NormalizedPCControllerState> m_states; // state for each active controller

		/// <summary>
		/// One binding from a device control to a virtual control. The same class is written to and
		/// read from the JSON config and .devicemap files.
		/// </summary>
		[Serializable]
		class InputMapping<T> : IInputMapping<T>
		{
			public string vcon_name;
			public bool active;
			/// <summary>
			/// Set by resolve_active_devices to an index into m_active_controllers and m_states, or
			/// -1 when the device is missing or disconnected.
			/// </summary>
			public int controller_idx;											// active controllers index
			public T virt_control;
			public string controller_id;		// id, likely random string
			public int control_idx;				// button or axis index
			/// <summary>
			/// Raw axis values that are mapped onto the ends of the virtual control's range in
			/// GetState; digital mappings leave them at zero.
			/// </summary>
			public float min, max;               // range	
			public string controller_name;		// friendly device name
			public string control_name;			// Up, Upleft, Axis 1
			public bool deletable;				// can user remove?
			public InputMapping()
			{
				// default init done in json
			}
			/// <summary>
			/// Builds an analog entry for the built-in tables; deletable keeps its default false,
			/// so these entries survive ClearAnalogMappingsForControl.
			/// </summary>
			public InputMapping( T virt_control, int control_idx, float min, float max )
			{
				default_init();
				control_name = string.Format( "Analog {0}", control_idx );
				vcon_name = virt_control.ToString();
				this.virt_control = virt_control;
				this.control_idx = control_idx;
				this.min = min;
				this.max = max;
			}
			/// <summary>
			/// Builds a digital entry for the built-in tables; like the analog constructor, it
			/// leaves deletable false.
			/// </summary>
			public InputMapping( T virt_control, int control_idx )
			{
				default_init();
				control_name = string.Format( "Digital {0}", control_idx );
				vcon_name = virt_control.ToString();
				this.virt_control = virt_control;
				this.control_idx = control_idx;
			}
			private void default_init()
			{
				controller_name = "DefaultXInput";
			}

			string IInputMapping<T>.GetControlName()
			{
				return control_name;
			}

			/// <summary>
			/// Marks non-deletable entries with a leading "*"; for example a built-in entry added
			/// for "XInput 0" reads "*XInput 0".
			/// </summary>
			string IInputMapping<T>.GetControllerName()
			{
				if( !deletable )
					return string.Format( "*{0}", controller_name );

				return controller_name;
			}

			T IInputMapping<T>.GetVirtualControl()
			{
				return virt_control;
			}
		}

		/// <summary>
		/// Ordered lists of all mappings; several entries may target the same virtual control, and
		/// GetState combines them.
		/// </summary>
		List<InputMapping<ControllerDigitalControlType>> m_dig_controls;
		List<InputMapping<ControllerAnalogControlType>> m_ana_controls;

		/// <summary>
		/// The shape of both the per-player config file and each .devicemap file: a digital list
		/// and an analog list.
		/// </summary>
		[Serializable]
		class MappingsSaveData
		{
			public List<InputMapping<ControllerDigitalControlType>> dig;
			public List<InputMapping<ControllerAnalogControlType>> ana;

		}

		/// <summary>
		/// Returning true makes the Clear methods keep entries whose deletable flag is false.
		/// </summary>
		static bool obey_deletable()
		{
			return true;
		}

		/// <summary>
		/// Returning false means Init in game project mode keeps what load_mappings produced and
		/// does not replace it with the XInput defaults.
		/// </summary>
		static bool should_force_default_xinput_controls()
		{
			return false;
		}

		/// <summary>
		/// Returning true makes both mapping coroutines ignore keyboard Escape as a binding and
		/// lets the public wrappers abort on it.
		/// </summary>
		static bool escape_cancels_mapping()
		{
			return true;
		}

		public VirtualPCController(int player_id)
		{
			m_player_idx = player_id;
			m_name = string.Format( "VirtualPCController{0}", player_id );

			m_controllers = new List<IPCController>();
			m_active_controllers = new List<IPCController>();
			m_states = new List<NormalizedPCControllerState>();

			// The capacities only presize the lists; the lists still grow past them.
			m_dig_controls = new List<InputMapping<ControllerDigitalControlType>>(47);
			m_ana_controls = new List<InputMapping<ControllerAnalogControlType>>(17);
		}

		/// <summary>
		/// Returns the first registered controller whose product id equals KEYBOARD_PRODUCT_ID, or
		/// null when none is registered.
		/// </summary>
		IPCController find_keyboard()
		{
			for( int i = 0; i < m_controllers.Count; i++ )
			{
				if( m_controllers[i].GetProductId() == KEYBOARD_PRODUCT_ID )
					return m_controllers[i];
			}
			return null;
		}

		// used for ESC early-out in mapping setup, since the MenuUserInput ESC handling is currently too thin atm
		// unpacks PC controller data just to peek at esc, meant for seldom use
		bool peek_keyboard_button_is_down( int button_idx )
		{
			// Without a keyboard this returns false, so the Escape abort in the mapping wrappers
			// simply never fires.
			IPCController kb = find_keyboard();
			if( kb != null )
			{
				var pack = new NormalizedPCControllerState();
				kb.GetState( ref pack );
				return pack.buttons[button_idx];
			}
			return false;
		}

		// populate active_controllers and accompanying state packs
		int try_add_active_controller( string id )
		{
			// Returns the existing index when the id is already active, so many mappings to one
			// device share a single state pack.
			int controller_idx = m_active_controllers.FindIndex( x => x.GetId() == id );
			if( controller_idx < 0 )
			{
				var con = m_controllers.Find( x => x.GetId() == id );
				// A registered but disconnected device is not added, and the caller gets -1, which
				// marks the mapping inactive.
				if( con != null && con.IsConnected() )
				{
					m_active_controllers.Add( con );
					// The matching state pack is appended in the same step, which keeps the new
					// controller's index valid for m_states.
					m_states.Add( new NormalizedPCControllerState() );
					return m_active_controllers.Count - 1;
				}
				return -1;
			}
			return controller_idx;

		}

		// resolve all mappings, to an active controller or not
		void resolve_active_devices()
		{
			// we assume the mapping lists are set
			m_active_controllers.Clear();
			// Indices are rebuilt from scratch. For example, digital mappings for ids A, B, A give
			// A index 0 and B index 1, and analog mappings are then resolved against those same
			// entries.
			m_states.Clear();

			for( int i = 0; i < m_dig_controls.Count; i++ )
			{
				string id = m_dig_controls[i].controller_id;

				m_dig_controls[i].controller_idx = try_add_active_controller( id );
				m_dig_controls[i].active = m_dig_controls[i].controller_idx >= 0;

			}

			for( int i = 0; i < m_ana_controls.Count; i++ )
			{
				string id = m_ana_controls[i].controller_id;
				m_ana_controls[i].controller_idx = try_add_active_controller( id );
				m_ana_controls[i].active = m_ana_controls[i].controller_idx >= 0;

			}
		}

        
		/// <summary>
		/// Built-in XInput table: each digital entry names the controller button index it reads,
		/// and each analog entry reads one axis index with a raw range of 0 to 1.
		/// </summary>
		MappingsSaveData get_default_xinput_config()
		{
			var ret = new MappingsSaveData();

			var dig = new InputMapping<ControllerDigitalControlType>[] 
			{
				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.DPAD_DOWN, 1 ),
				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.DPAD_LEFT, 2 ),
				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.DPAD_RIGHT, 3 ),
				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.DPAD_UP, 0 ),

				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.NORTH, 13 ),
				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.SOUTH, 10 ),
				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.EAST, 11 ),
				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.WEST, 12 ),

				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.L_BUMPER, 8 ),
				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.R_BUMPER, 9 ),

				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.START, 4 ),
				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.SELECT, 5 ),

				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.L_STICK, 6 ),
				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.R_STICK, 7 ),

			};

			var ana = new InputMapping<ControllerAnalogControlType>[] 
			{

				new InputMapping<ControllerAnalogControlType>( ControllerAnalogControlType.L_STICK_X, 0, 0, 1 ),
				new InputMapping<ControllerAnalogControlType>( ControllerAnalogControlType.L_STICK_Y, 1, 0, 1 ),
				new InputMapping<ControllerAnalogControlType>( ControllerAnalogControlType.R_STICK_X, 2, 0, 1 ),
				new InputMapping<ControllerAnalogControlType>( ControllerAnalogControlType.R_STICK_Y, 3, 0, 1 ),

				new InputMapping<ControllerAnalogControlType>( ControllerAnalogControlType.L_TRIGGER, 4, 0, 1 ),
				new InputMapping<ControllerAnalogControlType>( ControllerAnalogControlType.R_TRIGGER, 5, 0, 1 ),
				
			};

			ret.dig = new List<InputMapping<ControllerDigitalControlType>>(dig);
			ret.ana = new List<InputMapping<ControllerAnalogControlType>>(ana);

			return ret;
		}

		/// <summary>
		/// A smaller table used outside release builds; load_mappings appends it on top of whatever
		/// mappings are already loaded.
		/// </summary>
		MappingsSaveData get_xinput_debug_config()
		{
			var ret = new MappingsSaveData();

			var dig = new InputMapping<ControllerDigitalControlType>[] 
			{
				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.BLIMP_R_BUMPER, 9 ),

				new InputMapping<ControllerDigitalControlType>( ControllerDigitalControlType.SELECT, 5 ),
			};

			var ana = new InputMapping<ControllerAnalogControlType>[] 
			{

				new InputMapping<ControllerAnalogControlType>( ControllerAnalogControlType.BLIMP_L_STICK_X, 0, 0, 1 ),
				new InputMapping<ControllerAnalogControlType>( ControllerAnalogControlType.BLIMP_L_STICK_Y, 1, 0, 1 ),
				new InputMapping<ControllerAnalogControlType>( ControllerAnalogControlType.BLIMP_R_STICK_X, 2, 0, 1 ),
				new InputMapping<ControllerAnalogControlType>( ControllerAnalogControlType.BLIMP_R_STICK_Y, 3, 0, 1 ),

				};

			ret.dig = new List<InputMapping<ControllerDigitalControlType>>(dig);
			ret.ana = new List<InputMapping<ControllerAnalogControlType>>(ana);

			return ret;
		}

		IEnumerator add_digital_mapping( ControllerDigitalControlType con )
		{
			// Baseline state for each registered controller. A disconnected controller gets an
			// empty pack, so any button it later reports as down counts as new.
			var orig_states = new List<NormalizedPCControllerState>( m_controllers.Count ); 
			for( int i = 0; i < m_controllers.Count; i++ )
			{
				var state = new NormalizedPCControllerState();
				var controller = m_controllers[i];
				if( controller.IsConnected() )
					controller.GetState(ref state);
				orig_states.Add(state);
			}
			// Waits one frame before comparing, so the baseline and the first comparison come from
			// different frames.
			yield return null;

			var state_pack = new NormalizedPCControllerState();
			while( true )
			{
				// Bounded by the snapshot count, so controllers added after the coroutine started
				// are ignored.
				for( int i = 0; i < m_controllers.Count && i < orig_states.Count; i++ )
				{
					state_pack.Clear();
					var controller = m_controllers[i];
					if( controller.IsConnected() )
					{
						controller.GetState(ref state_pack);
						var orig_state = orig_states[i];
						for( int j = 0; j < state_pack.buttons.Length; j++ )
						{
							// Only a button that is down now and was up at the snapshot counts, so
							// buttons held when rebinding began cannot bind until released and
							// pressed again.
							if( state_pack.buttons[j] && !orig_state.buttons[j] ) // have a button press
							{
								var map = new InputMapping<ControllerDigitalControlType>();
								map.vcon_name = InputSys.Global().GetDigitalControlName( con );
								map.virt_control = con;
								map.controller_id = controller.GetId();
								map.control_idx = j;
								map.controller_name = controller.GetName();
								map.control_name = controller.GetButtonName(j);
								map.deletable = true;

								// Keyboard Escape is skipped and the scan continues with the next
								// button; the wrapper aborts the whole capture on Escape anyway.
								if( escape_cancels_mapping() && controller.GetProductId() == KEYBOARD_PRODUCT_ID && j == KEYBOARD_ESC_BUTTON_IDX )
									continue;

								// check for dupes
								bool already_mapped = false;
								// A mapping counts as a duplicate only when the virtual control,
								// device id and button index all match; the same button may still
								// be bound to other virtual controls.
								for( int ii = 0; ii < m_dig_controls.Count; ii++ )
								{
									var cur_con = m_dig_controls[ii];
									if( cur_con.virt_control == con && cur_con.controller_id == map.controller_id && cur_con.control_idx == map.control_idx )
										{ already_mapped = true; break; }
								}
								if( !already_mapped )
									m_dig_controls.Add(map);

								// Ends after the first new press, even when that press was a
								// duplicate and nothing was added.
								yield break;
							}
						}
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// Captures a one-way axis such as a trigger: it records the resting value as min and the
		/// farthest value reached during the press as max.
		/// </summary>
		IEnumerator add_unidirection_analog_mapping ( ControllerAnalogControlType con )
		{
			var orig_states = new List<NormalizedPCControllerState>( m_controllers.Count );
			for( int i = 0; i < m_controllers.Count; i++ )
			{
				var state = new NormalizedPCControllerState();
				var controller = m_controllers[i];
				if( controller.IsConnected() )
					controller.GetState(ref state);
				orig_states.Add(state);
			}

			var act_con = -1; // con with an axis perterbation
			var act_axis = -1;
			var best_val = 0.0f; // axis val at greatest delta from any prior initial values (triggers)
			var val = 0.0f; // ongoing axis value
			var delta = 0.0f; // ongoing delta from initial val

			var state_pack = new NormalizedPCControllerState();
			while( act_con == -1 )
			{
				yield return null;
				for( int i = 0; i < m_controllers.Count && i < orig_states.Count; i++ )
				{
					var controller = m_controllers[i];
					state_pack.Clear();
					if( controller.IsConnected() )
					{
						controller.GetState(ref state_pack);
						for( int j = 0; j < state_pack.axes.Length; j++ )
						{
							var cur_delta = state_pack.axes[j] - orig_states[i].axes[j]; // may be pos or neg 
							// An axis must move more than 0.4 from its baseline to be chosen; the
							// first such axis found wins.
							if( Mathf.Abs(cur_delta) > 0.4f )
							{
								act_con = i;
								act_axis = j;
								val = state_pack.axes[j];
								delta = Mathf.Abs(cur_delta);
								break;
							}
						}
						if( act_con != -1 )
							break;
					}
				}
			}

			best_val = val;
			// unidirectional analog will follow a trajectory from its start value from delta 0 -> 1

			while( delta > 0.25f ) // wait for delta to fall far enough away from max (indicates we back-stepped from our max)
			{
				yield return null;
                // remember greatest delta
                var best_delta = Mathf.Abs(best_val - orig_states[act_con].axes[act_axis]);
				// Compares the previous frame's delta, so best_val always takes a value sampled
				// before this frame's refresh.
				if( delta > best_delta )
					best_val = val;

				m_controllers[act_con].GetState(ref state_pack); // refresh state
				val = state_pack.axes[act_axis];
				delta = Mathf.Abs(val - orig_states[act_con].axes[act_axis]); 
			}

			var map = new InputMapping<ControllerAnalogControlType>();
			map.vcon_name = InputSys.Global().GetAnalogControlName( con );
			map.virt_control = con;
			map.controller_id = m_controllers[act_con].GetId();
			map.control_idx = act_axis;
			// min is the snapshot value rather than a sampled one, so the mapped range starts
			// exactly where the axis was resting.
			map.min = orig_states[act_con].axes[act_axis];
			map.max = best_val;
			map.controller_name = m_controllers[act_con].GetName();
			map.control_name = string.Format("Axis {0}",act_axis);
			map.deletable = true;

			// find conflicts from earlier mappings
			var already_mapped = false;
			for( int ii = 0; ii < m_ana_controls.Count; ii++ )
			{
				var cur_con = m_ana_controls[ii];
				// Binding the same axis again only updates the stored range of the existing entry
				// rather than adding a second one.
				if( cur_con.virt_control == con && cur_con.controller_id == map.controller_id && cur_con.control_idx == map.control_idx )
				{
					already_mapped = true; 
					cur_con.min = map.min;
					cur_con.max = map.max;
					break;
				}
			}
			if( !already_mapped )
				m_ana_controls.Add(map);
		}

		// similar to unidir, but we assume we record the direction taken by the axis with the greatest delta
		IEnumerator add_bidirection_analog_mapping ( ControllerAnalogControlType con )
		{
			var orig_states = new List<NormalizedPCControllerState>( m_controllers.Count );
			for( int i = 0; i < m_controllers.Count; i++ )
			{
				var state = new NormalizedPCControllerState();
				var controller = m_controllers[i];
				if( controller.IsConnected() )
					controller.GetState(ref state);
				orig_states.Add(state);
			}

			var act_con = -1; // con with an axis perterbation
			var act_axis = -1;
			var delta = 0.0f; // sign of delta represents direction of best axis

			var state_pack = new NormalizedPCControllerState();
			while( act_con == -1 )
			{
				yield return null;
				for( int i = 0; i < m_controllers.Count && i < orig_states.Count; i++ )
				{
					var controller = m_controllers[i];
					state_pack.Clear();
					if( controller.IsConnected() )
					{
						controller.GetState(ref state_pack);
						for( int j = 0; j < state_pack.axes.Length; j++ )
						{
							var axis_delta = state_pack.axes[j] - orig_states[i].axes[j]; // may be pos or neg 
							// The detection threshold is 0.3, lower than the 0.4 used for one-way
							// axes.
							if( Mathf.Abs(axis_delta) > 0.3f )
							{
								act_con = i;
								act_axis = j;
								delta = axis_delta;
								break;
							}
						}
						if( act_con != -1 )
							break;
					}
				}
			}

			var act_controller = m_controllers[act_con];
			var max_delta = delta;
			// Starts from the value sampled when the axis was detected; the signed first delta is
			// replaced as soon as a later absolute distance exceeds it.
			var best_val = state_pack.axes[act_axis];
			var cur_delta = max_delta;
			// First pass: follows the farthest distance from the baseline and ends once the axis
			// has come back at least 0.3 from it. Example: baseline 0, moved to -1, back to -0.6
			// ends with min -1.
			do
			{
				yield return null;
				state_pack.Clear();
				act_controller.GetState(ref state_pack);// refresh state
				cur_delta = Mathf.Abs(state_pack.axes[act_axis] - orig_states[act_con].axes[act_axis]); // refresh delta
				if( cur_delta > max_delta )
				{
					best_val = state_pack.axes[act_axis];
					max_delta = cur_delta;
				}
			}while( max_delta - cur_delta < 0.3f); // stop when delta progress grinds to half or worse

			var min = best_val;
			// Second pass measures distance from min instead of from the baseline. Continuing the
			// example, -0.6 gives a distance of 0.4, the axis sweeps to 1, returns to 0.6, and max
			// becomes 1.
			max_delta = Mathf.Abs(state_pack.axes[act_axis] - min);
			best_val = state_pack.axes[act_axis];
			do
			{
				yield return null;
				state_pack.Clear();
				act_controller.GetState(ref state_pack);// refresh state
				cur_delta = Mathf.Abs(state_pack.axes[act_axis] - min); // refresh delta
				if( cur_delta > max_delta )
				{
					best_val = state_pack.axes[act_axis];
					max_delta = cur_delta;
				}
			}while( max_delta - cur_delta < 0.3f); // stop when delta progress grinds to half or worse

			var max = best_val;

			var map = new InputMapping<ControllerAnalogControlType>();
			map.vcon_name = InputSys.Global().GetAnalogControlName( con );
			map.virt_control = con;
			map.controller_id = m_controllers[act_con].GetId();
			map.control_idx = act_axis;
			map.min = min;
			map.max = max;
			map.controller_name = m_controllers[act_con].GetName();
			map.control_name = string.Format("Axis {0}",act_axis);
			map.deletable = true;

			// find conflicts from earlier mappings
			var already_mapped = false;
			for( int ii = 0; ii < m_ana_controls.Count; ii++ )
			{
				var cur_con = m_ana_controls[ii];
				// As in the one-way case, rebinding the same axis on the same device updates min
				// and max of the existing entry.
				if( cur_con.virt_control == con && cur_con.controller_id == map.controller_id && cur_con.control_idx == map.control_idx )
				{
					cur_con.min = min;
					cur_con.max = max;
					already_mapped = true; break;
				}
			}
			if( !already_mapped )
				m_ana_controls.Add(map);
		}

		/// <summary>
		/// Takes the text before the first '-', so "ABC-DEF" yields "ABC"; a string without a dash
		/// is returned whole.
		/// </summary>
		static string get_pid_vid( string product_guid ) // consistent between windows and mac...
		{
			return product_guid.Split('-')[0];
		}

		/// <summary>
		/// The per-player files and the StandardConfigs folder live under this Config directory in
		/// the user directory.
		/// </summary>
		static string get_config_path()
		{
			return Path.Combine(AppManager.GetApplicationUserDirectoryPath(), "Config");
		}

		static string get_config_filename( int player_idx )
		{
			return "User" + player_idx + "Controls.cfg";
		}


		static string get_standard_config_path()
		{
			// Read-only .devicemap profiles are looked up here, in the platform-specific folder,
			// not in the user Config directory.
			return Path.Combine( PlatformStreaminorriLioHelper.GetPath(PlatformStreaminorriLioHelper.Location.PlatformSpecific ), "ControllerProfiles" );
		}



		/// <summary>
		/// Returns null when the file is absent or when reading or parsing throws, so callers
		/// handle a null result instead of an exception.
		/// </summary>
		MappingsSaveData load_mappings_from_file( string path )
		{
			MappingsSaveData data = null;
			if( File.Exists( path ) )
			{
				try
				{
					var data_str = File.ReadAllText(path);
					data = JsonConvert.DeserializeObject<MappingsSaveData>(data_str, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None });
				}
				catch( System.Exception )
				{
				}
			}
			return data;
		}

		// return whether successful
		bool write_mappings_to_file( MappingsSaveData d, string path )
		{
			try
			{
				// Writes with TypeNameHandling.All and indented formatting; any exception makes
				// the method return false.
				var data_str = JsonConvert.SerializeObject( d, Formatting.Indented, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All } );
				File.WriteAllText( path, data_str );
				return true;
			}
			catch( System.Exception )
			{
			}
			return false;
		}

		// used with saved mappings and standard mappings
		void add_mappings( MappingsSaveData d, string instance_id, string controller_name )
		{
			if( d != null )
			{
				for( int i = 0; i < d.dig.Count; i++ )
				{
					d.dig[i].controller_id = instance_id;
					d.dig[i].controller_name = controller_name;
				}

				for( int i = 0; i < d.ana.Count; i++ )
				{
					d.ana[i].controller_id = instance_id;
					d.ana[i].controller_name = controller_name;
				}

				m_dig_controls.AddRange(d.dig);
				m_ana_controls.AddRange(d.ana);

			}
		}

		void load_mappings() // player-level
		{
			// Clears all mappings before loading. resolve_active_devices clears m_states later, so
			// the two lists are aligned again.
			m_dig_controls.Clear();
			m_ana_controls.Clear();
			m_active_controllers.Clear();

			var success = false;
			if( has_saved_mappings() )
			{
				var cfg_filename = get_config_filename(m_player_idx);
				if( Directory.Exists( get_config_path() ) )
				{
					var path = Path.Combine(get_config_path(), cfg_filename);
					var data = load_mappings_from_file( path );

					// A file that is missing or unreadable leaves success false, so the method
					// falls back to the standard mappings.
					if( data != null )
					{
						// The loaded lists replace the fields outright. Devices must be resolved
						// first so that add_standard_mappings can skip devices the saved file
						// already covers.
						m_dig_controls = data.dig;
						m_ana_controls = data.ana;
						resolve_active_devices();
						add_standard_mappings();
						success = true;
					}
					
				}
			}
			if( !success )
				load_standard_mappings();

			// Debug XInput mappings are added in any non-release build and in marketing builds.
			if( !Policy.IsReleaseBuild() || Policy.IsMarketingBuild() )
				add_debug_xinput_mappings();

		}

		/// <summary>
		/// Adds product profiles only for registered devices that have no active mapping yet, then
		/// resolves again so that the new entries get indices.
		/// </summary>
		void add_standard_mappings()
		{
			//// we want a standard config to only fill for any devices not referenced by a saved 
			// config for the current or a direct device joinder, until we allow saved joins

			// weak association attempt for now

			var self_id = string.Format("XInput {0}", m_player_idx);

			for( int i = 0; i < m_controllers.Count; i++ )
			{
				var id = m_controllers[i].GetId();

                var existing = m_active_controllers.Find(x => x.GetId() == id );

				if( existing != null )
					continue;

				// add generic mappings for any newly encountered devices
				if( id.StartsWith("XInput") )
				{
					// An XInput device is taken only when its id is this player's slot, for
					// example "XInput 1" for player 1. Other ids go only to player 0.
					if( id == self_id ) // all other xinput devices are treated as unbound for now
						add_standard_product_mappings( m_controllers[i].GetProductId(), id, m_controllers[i].GetName() );
				}
				else if( m_player_idx == 0 ) // dinput device or other group
					add_standard_product_mappings( m_controllers[i].GetProductId(), id, m_controllers[i].GetName() );
			}
			resolve_active_devices();
		}

		void load_standard_mappings()
		{
			// Clearing m_active_controllers means no device counts as already mapped, so every
			// eligible device gets its profile.
			m_dig_controls.Clear();
			m_ana_controls.Clear();
			m_active_controllers.Clear();

			add_standard_mappings();
		}

		/// <summary>
		/// Appends the built-in table for this player's XInput slot without clearing existing
		/// mappings; the device id also becomes its display name.
		/// </summary>
		void load_default_xinput_mappings()
		{
			var self_id = string.Format("XInput {0}", m_player_idx);

			for( int i = 0; i < m_controllers.Count; i++ )
			{
				var id = m_controllers[i].GetId();

				if( id.StartsWith("XInput") )
				{
					if( id == self_id ) // all other xinput devices are treated as unbound for now
					{
						var dat = get_default_xinput_config();
						add_mappings(dat, id, id);
					}
				}
			}

			resolve_active_devices();

		}

		void add_debug_xinput_mappings()
		{
			var self_id = string.Format("XInput {0}", m_player_idx);

			for( int i = 0; i < m_controllers.Count; i++ )
			{
				var id = m_controllers[i].GetId();

				if( id.StartsWith("XInput") )
				{
					if( id == self_id ) // all other xinput devices are treated as unbound for now
					{
						var dat = get_xinput_debug_config();
						add_mappings(dat, id, id);
					}
				}
			}

			resolve_active_devices();
		}

		/// <summary>
		/// Checks only that the file exists; load_mappings still falls back when the file cannot be
		/// parsed.
		/// </summary>
		bool has_saved_mappings()
		{
			var cfg_filename = get_config_filename(m_player_idx);
			var path = Path.Combine(get_config_path(), cfg_filename);
			return File.Exists( path );
		}

		/// <summary>
		/// Determines whether this instance [has standard mappings] the specified filename.
		/// </summary>
		/// <returns><c>true</c> if this instance [has standard mappings] the specified filename; otherwise, <c>false</c>.</returns>
		/// <param name="filename">Fname.</param>
		bool has_standard_mappings( string filename )
		{
			var path = Path.Combine( get_standard_config_path(), filename );
			return File.Exists( path );
		}


		//	called when new standard devices are plugged in, after the initial standard configuration
		void add_standard_product_mappings( string product_id, string instance_id, string product_name )
		{

			if( Directory.Exists( get_standard_config_path() ) )
			{
				var files = Directory.GetFiles( get_standard_config_path(), "*.devicemap" );
				for( int i = 0; i < files.Length; i++ )
				{
					var fname_no_ext = Path.GetFileNameWithoutExtension(files[i]);
					var fname_no_ext_tokenized = fname_no_ext.Split('_');

					if( fname_no_ext_tokenized[0] == get_pid_vid(product_id) ) // we have a match by vendor product id
					{
						if( File.Exists( files[i] ) )
						{
							var data = load_mappings_from_file( files[i] );
							add_mappings(data, instance_id, product_name );
						}

					}
				}
			}
		}
        
		#region IMGIInputDevice
		public void Init()
		{
			// Outside game project mode, only the built-in XInput table is loaded, and no saved or
			// standard files are read.
			if( AppManager.AppRunModeIsGameProject() )
			{
				load_mappings();
				if( should_force_default_xinput_controls() )
					load_default_xinput_mappings();
			}
			else 
			{
				load_default_xinput_mappings();
			}
			
			// Registration comes after loading, so the device is already mapped when it is
			// associated with the player's controls.
			InputSys.Global().RegisterDevice(this);
			InputSys.Global().GetPlayerControls( m_player_idx ).AssociateDevice(this);

		}

		/// <summary>
		/// Adding a controller does not map it; a load or resolve call must follow for it to feed
		/// GetState.
		/// </summary>
		public void AddController( IPCController dev )
		{
			m_controllers.Add( dev );
		}

		public void RemoveController( IPCController dev )
		{
			m_controllers.Remove( dev );
			// Removes the controller from both parallel lists at the same position so that the
			// remaining packs stay paired with their controllers.
			int active_index = m_active_controllers.IndexOf( dev );
			if( active_index >= 0 )
			{
				m_active_controllers.RemoveAt( active_index );
				m_states.RemoveAt( active_index );
			}
		}

		public void Update() 
		{
			// Passes each active controller the state pack at its own index; GetState later reads
			// these packs through the mappings' controller_idx.
			for( int i = 0; i < m_active_controllers.Count; i++ )
			{
				var pack = m_states[i];
				m_active_controllers[i].GetState( ref pack );
			}
		}

		void IVirtualPCController.ResolveActiveDevices()
		{
			resolve_active_devices();
		}

		IEnumerator IVirtualPCController.AddDigitalMapping( ControllerDigitalControlType con )
		{
			// Steps the inner capture once per frame and checks for keyboard Escape between steps,
			// so Escape stops the capture without adding a mapping.
			var nested = new NestedCoroutineIterator( add_digital_mapping( con ) );
			while( nested.Update() )
			{
				if( escape_cancels_mapping() && peek_keyboard_button_is_down( KEYBOARD_ESC_BUTTON_IDX ) )
					break; // do not allow setting KB:Esc as a dig mapping
				yield return null;
			}
		}

		IEnumerator IVirtualPCController.AddAnalogMapping( ControllerAnalogControlType con )
		{
			IEnumerator e = null;
			// Triggers and the clutch pedal use the one-way capture; every other analog control
			// goes through the two-pass sweep.
			switch( con )
			{
				case ControllerAnalogControlType.L_TRIGGER:
				case ControllerAnalogControlType.R_TRIGGER:
				case ControllerAnalogControlType.CLUTCH_PEDAL:
				e = add_unidirection_analog_mapping( con );
				break;

				default:
				e = add_bidirection_analog_mapping( con );
				break;

			}

			var nested = new NestedCoroutineIterator( e );
			while( nested.Update() )
			{
				if( escape_cancels_mapping() && peek_keyboard_button_is_down( KEYBOARD_ESC_BUTTON_IDX ) )
					break; // circuit-break out of prolonged axis motions, such as binding steering wheel
				yield return null;
			}
		}

		void IVirtualPCController.ClearDigitalMappingsForControl( ControllerDigitalControlType con )
		{
			// Walks backwards so that RemoveAt does not shift entries that have not been checked
			// yet. Entries that are not deletable are kept.
			for( int i = m_dig_controls.Count - 1; i >= 0; i-- )
			{
				if( m_dig_controls[i].virt_control == con )
				{
					if( m_dig_controls[i].deletable || !obey_deletable() )
						m_dig_controls.RemoveAt( i );
				}

			}
		}

		void IVirtualPCController.ClearAnalogMappingsForControl( ControllerAnalogControlType con )
		{
			for( int i = m_ana_controls.Count - 1; i >= 0; i-- )
			{
				if( m_ana_controls[i].virt_control == con )
				{
					if( m_ana_controls[i].deletable || !obey_deletable() )
						m_ana_controls.RemoveAt( i );
				}

			}
		}

		IList<IInputMapping<ControllerDigitalControlType>> IVirtualPCController.GetDigitalMappings()
		{
			// ConvertAll copies the list into a new one, so later adds and removes do not show in
			// the result, though the mapping objects are shared.
			return m_dig_controls.ConvertAll<IInputMapping<ControllerDigitalControlType>>( x => x ).AsReadOnly();
		}

		IList<IInputMapping<ControllerAnalogControlType>> IVirtualPCController.GetAnalogMappings()
		{
			return m_ana_controls.ConvertAll<IInputMapping<ControllerAnalogControlType>>( x => x ).AsReadOnly();
		}

		// some conditions, such as with the settings menu, we want to support player-wide saving of mappings
		void IVirtualPCController.SaveMappings()
		{
			// Writes the full current lists to User{n}Controls.cfg. Any failure, including
			// directory creation, is swallowed with no result reported.
			var cfg_filename = get_config_filename(m_player_idx);
			try
			{
				Directory.CreateDirectory(get_config_path());

				if( Directory.Exists( get_config_path() ) )
				{
					var d = new MappingsSaveData();
					d.dig = m_dig_controls;
					d.ana = m_ana_controls;

					var path = Path.Combine(get_config_path(), cfg_filename);
					if( write_mappings_to_file( d, path ) )
					{

					}
				}
			}
			catch( System.Exception )
			{
			}
		}

		// find active devices and save the mappings for each to their own file
		void IVirtualPCController.SaveStandardProductMappings()
		{
			// Writes one .devicemap per active device into Config/StandardConfigs, holding only
			// the entries whose controller_id matches that device.
			var standards_dirname = "StandardConfigs";
			var path = Path.Combine(get_config_path(), standards_dirname);
			try
			{
				Directory.CreateDirectory(path);

				if( Directory.Exists( path ) )
				{
					for( int i = 0; i < m_active_controllers.Count; i++ )
					{
						var inst_id = m_active_controllers[i].GetId();
						var con_m = m_dig_controls.FindAll(x => x.controller_id == inst_id );
						var con_a = m_ana_controls.FindAll( x => x.controller_id == inst_id );

						var d = new MappingsSaveData();
						d.dig = con_m;
						d.ana = con_a;

                        // e.g. 557_PXN-V10 - Controller (Gladiator NS).devicemap
                        var file_path = string.Format("{0}_{1}.devicemap", get_pid_vid(m_active_controllers[i].GetProductId()), m_active_controllers[i].GetName());
						var data_dir = Path.Combine(path, file_path);
						if( write_mappings_to_file( d, data_dir ) )
						{
						}
					}
				}
			}
			catch( System.Exception )
			{
			}
		}

		bool IVirtualPCController.HasSavedMappings()
		{
			return has_saved_mappings();
		}

		/// <summary>
		/// Determines whether this instance [has standard mappings] the specified filename.
		/// </summary>
		/// <returns><c>true</c> if this instance [has standard mappings] the specified filename; otherwise, <c>false</c>.</returns>
		/// <param name="filename">Fname.</param>
		bool IVirtualPCController.HasStandardMappings( string filename )
		{
			return has_standard_mappings( filename );
		}

		void IVirtualPCController.LoadMappings()
		{
			load_mappings();
		}


		/// <summary>
		/// Loads the standard mappings.
		/// </summary>
		void IVirtualPCController.LoadStandardMappings()
		{
			load_standard_mappings();
		}

		/// <summary>
		/// Adds standard mappings for connected devices that have no mappings yet.
		/// </summary>
		void IVirtualPCController.AddStandardMappings()
		{
			add_standard_mappings();
		}

		void IVirtualPCController.LoadDefaultXInputMappings()
		{
			load_default_xinput_mappings();
		}

		string IMGIInputDevice.GetName()
		{
			return m_name;
		}

		void IMGIInputDevice.GetState( ref VirtualControllerState s )
		{
			// A digital control is set only while still false, so any true input, whether from
			// this or an earlier device, keeps it pressed. This makes several mappings act as a
			// logical OR.
			for( int i = 0; i < m_dig_controls.Count; i++ )
			{
				var map = m_dig_controls[i];
				if( map.active )
				{
					// Only active mappings are read, and their controller_idx was assigned by the
					// last resolve_active_devices.
					var cons = m_states[map.controller_idx];
					if( !s.GetButton( map.virt_control ) )
						s.SetButton( map.virt_control, cons.buttons[map.control_idx] );
				}

			}

			for( int i = 0; i < m_ana_controls.Count; i++ )
			{
				var map = m_ana_controls[i];
				if( map.active )
				{
					var cons = m_states[map.controller_idx];

					var val = s.GetAnalog(map.virt_control);

					float range_min, range_max;
					PlayerControls.GetAnalogRange( map.virt_control, out range_min, out range_max );

					// Rescales the raw axis from the mapping's min..max onto the virtual control's
					// range given by PlayerControls.GetAnalogRange.
					var mapped_val = DORNEMEXMath.Map( map.min, map.max, range_min, range_max, cons.axes[map.control_idx] );

					// The value with the larger magnitude wins, so the strongest deflection among
					// all mapped devices is kept.
					if( Mathf.Abs(val) < Mathf.Abs(mapped_val) )
						s.SetAnalog( map.virt_control, mapped_val );

				}
			}
		}

		bool IMGIInputDevice.IsPrimaryDevice()
		{
			return true; // we don't/can't consider input groups yet
		}

		void IMGIInputDevice.SetForceFeedback( float force )
		{
			// Force feedback, rumble and extra data are sent to every active controller alike.
			for( int i = 0; i < m_active_controllers.Count; i++ )
				m_active_controllers[i].SetForceFeedback( force );
		}

		void IMGIInputDevice.SetRumble( float rumble1, float rumble2 )
		{
			for( int i = 0; i < m_active_controllers.Count; i++ )
				m_active_controllers[i].SetRumble( rumble1, rumble2 );
		}

		bool IMGIInputDevice.DoesPersistAssociation()
		{
			return false;
		}
		bool IMGIInputDevice.IsWheel()
		{
			// Player index 1 reads the wheel hint from the second settings addendum; every other
			// index reads the first. Any missing data gives false.
			if (m_player_idx == 1)
			{
				SettingsAddenda settingsAddenda = GSProxy.playerState.GetSettingsAddenda();
				if ( settingsAddenda != null )
				{
					SettingsAddenda.SettingsAddendum2.Data data = settingsAddenda.GetSettingsAddendum2Data();
					if ( data != null )
					{
						return data.player2WheelHint;
					}
				}
			}
			else
			{
				SettingsAddenda settingsAddenda = GSProxy.playerState.GetSettingsAddenda();
				if ( settingsAddenda != null )
				{
					SettingsAddenda.SettingsAddendum1.Data data = settingsAddenda.GetSettingsAddendum1Data();
					if ( data != null )
					{
						return data.wheelHint;
					}
				}
			}
			return false;
		}

		float IMGIInputDevice.GetWheelSteeringRange()
		{
			// Player index 1 reads its steering range from the second addendum; others read the
			// main settings data, and missing data returns 0.
			if (m_player_idx == 1)
			{
				SettingsAddenda settingsAddenda = GSProxy.playerState.GetSettingsAddenda();
				if ( settingsAddenda != null )
				{
					SettingsAddenda.SettingsAddendum2.Data patchedData = settingsAddenda.GetSettingsAddendum2Data();
					if ( patchedData != null )
					{
						return patchedData.player2WheelSteeringRange;
					}
				}
			}
			else
			{
				Settings.Data data = GSProxy.playerState.GetSettingsData();
				if ( data != null )
				{
					return data.steeringRange;
				}
			}

			return 0;
		}

		void IMGIInputDevice.NotifyExtraData( DORNEMEXDeviceExtraData d )
		{
			for( int i = 0; i < m_active_controllers.Count; i++ )
				m_active_controllers[i].NotifyExtraData( d );
		}

		IMGIXboxOneController IMGIInputDevice.GetXboxOneController() { return null; }
		#endregion
	}
}
