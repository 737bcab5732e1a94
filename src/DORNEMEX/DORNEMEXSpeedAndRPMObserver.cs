/*
 * Feeds each local player's input device with speed, an RPM-to-redline ratio and a simplified race
 * flag on every race update. OnEnable hooks start and update to the race message relayer, so start
 * has to fire before update does anything: it caches the physics provider and game master, and
 * update skips all work while either one is null. OnDisable first pushes zeroed data through
 * reset, then unhooks both handlers.
 */
namespace DORNEMEX {
using UnityEngine;
using DORNEMEX.Types;
using DORNEMEX.Input;
using DORNEMEX.TrackSupport;

public class DORNEMEXSpeedAndRPMObserver : MonoBehaviour {

	private DORNEMEXPhysXProvider 	m_px;
	private DORNEMEXGameMaster		m_gm;
	/// <summary>
	/// Divisor for the shift-prompt ratio, chosen in start from the current league; a league type
	/// not listed in the switch leaves it at its default.
	/// </summary>
	private float m_redline_rpm;

	private void start() {
		m_px = DORNEMEXPhysXProvider.GetGlobal();
		m_gm = DORNEMEXGameMaster.GetGlobal();

		switch( LeagueManager.Instance.GetCurrentLeagueInfo().leagueType ) {
			case LeagueType.CUP :
				m_redline_rpm = 8000; break;
			case LeagueType.XFINITY :
				m_redline_rpm = 7644; break;
			case LeagueType.TRUCK :
				m_redline_rpm = 7466; break;
			default: break;
		}
	}

	private void update() {
		if( m_px != null && m_gm != null ) {

			int pc = m_gm.GetPlayerCount();
			for( int i = 0; i < pc; ++i ) {
				int car = m_gm.GetPlayerCar( i );

				PhysType.LCarPacket packet = m_px.GetCarPacket( car );

				int rpm = (int)packet.rpm;
				// Dividing by 0.44444444 is the same as multiplying by 2.25; the result is rounded
				// and its sign dropped, so a packet speed of 40 or -40 both give 90.
				int speed = (int)DORNEMEXMath.Abs( Mathf.Round( packet.speed / 0.44444444f ) );
				IPlayerControls pc1 = InputSys.Global().GetPlayerControls( i );

				// Fraction of the redline: for example, 6000 rpm in a CUP league gives 0.75, and
				// it goes past 1 above the redline.
				float rpm_shift_prompt = (float)rpm / m_redline_rpm;

				var data = new DORNEMEXDeviceExtraData();
				data.speed = speed;
				data.rpm = rpm_shift_prompt;
				// When no global game master exists, the flag field is left unset.
				DORNEMEXGameMaster gm = DORNEMEXGameMaster.TryGlobal();
				if( gm != null ) {

					switch( gm.GetRaceFlag() ) {
						case PhysType.RaceFlag.RF_GREEN :
							data.flag = DORNEMEXDeviceExtraData.FlagType.GREEN;
							break;
						case PhysType.RaceFlag.RF_YELLOW_STAGE :
						case PhysType.RaceFlag.RF_YELLOW_MAYHEM :
							data.flag = DORNEMEXDeviceExtraData.FlagType.YELLOW;
							break;
						// Rolling-start and end-of-race yellows are reported as a lesser yellow
						// than stage or mayhem cautions.
						case PhysType.RaceFlag.RF_YELLOW_ROLLING_START :
						case PhysType.RaceFlag.RF_YELLOW_END_OF_RACE :
							data.flag = DORNEMEXDeviceExtraData.FlagType.MINOR_YELLOW;
							break;
						default :
							data.flag = DORNEMEXDeviceExtraData.FlagType.NONE;
							break;
					}
				}

				pc1.NotifyExtraData(data);
			}
		}
	}

	/// <summary>
	/// Sends zero speed, zero RPM and no flag to every player, so devices do not keep showing the
	/// last values after the observer is disabled.
	/// </summary>
	private void reset() {
		if( InputSys.isInstantiated && m_px != null && m_gm != null ) {
			int pc = m_gm.GetPlayerCount();
			for( int i = 0; i < pc; ++i ) {
				IPlayerControls pc1 = InputSys.Global().GetPlayerControls( i );
				var data = new DORNEMEXDeviceExtraData();
				data.speed = 0;
				data.rpm = 0;
				data.flag = DORNEMEXDeviceExtraData.FlagType.NONE;
				pc1.NotifyExtraData( data );
			}
		}
	}

	private void OnEnable() {	
		DORNEMEXRaceMessageRelayer.Instance.e_OnStart += this.start;
		DORNEMEXRaceMessageRelayer.Instance.e_OnUpdate += this.update;
	}

	private void OnDisable() {
		reset();

		// Unsubscribes only while the relayer still exists.
		if( DORNEMEXRaceMessageRelayer.IsInstantiated ) {
			DORNEMEXRaceMessageRelayer.Instance.e_OnStart -= this.start;
			DORNEMEXRaceMessageRelayer.Instance.e_OnUpdate -= this.update;
		}
	}

}

}
