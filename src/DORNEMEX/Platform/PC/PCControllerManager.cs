using System.Collections.Generic;
using DORNEMEX.Globals;

namespace DORNEMEX.Platform.PC
{
	/// <summary>
	/// Owns the PC input devices (the keyboard and the four XInput pads) and one virtual controller
	/// per player, which maps those devices' buttons and axes to the game's controls.
	/// </summary>
	public class PCControllerManager
	{
		const int PLAYER_COUNT = 2;
		const int XINPUT_PAD_COUNT = 4;

		readonly List<IPCController> m_controllers = new List<IPCController>();
		readonly VirtualPCController[] m_virtual_controllers = new VirtualPCController[PLAYER_COUNT];

		public PCControllerManager()
		{
			for( int i = 0; i < PLAYER_COUNT; i++ )
				m_virtual_controllers[i] = new VirtualPCController( i );
		}

		/// <summary>
		/// Finds the devices, loads each player's mappings and registers the virtual controllers
		/// with the input system; from then on the devices are polled every frame.
		/// </summary>
		public void Begin()
		{
			XInputImport.Init();

			m_controllers.Add( new PCKeyboardController() );
			for( int i = 0; i < XINPUT_PAD_COUNT; i++ )
				m_controllers.Add( new PCXInputController( i ) );

			for( int i = 0; i < PLAYER_COUNT; i++ )
			{
				for( int j = 0; j < m_controllers.Count; j++ )
					m_virtual_controllers[i].AddController( m_controllers[j] );
				m_virtual_controllers[i].Init();
			}

			MessageRelay.Instance.e_OnUpdate += update;
		}

		/// <summary>
		/// Devices may have been plugged in or out: the mappings are bound again to the devices
		/// connected now.
		/// </summary>
		public void RescanDirectInputDevices()
		{
			for( int i = 0; i < PLAYER_COUNT; i++ )
				( (IVirtualPCController)m_virtual_controllers[i] ).ResolveActiveDevices();
		}

		public IVirtualPCController GetVirtualController( int player_idx )
		{
			return m_virtual_controllers[player_idx];
		}

		void update()
		{
			for( int i = 0; i < PLAYER_COUNT; i++ )
				m_virtual_controllers[i].Update();
		}
	}
}
