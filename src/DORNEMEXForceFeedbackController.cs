/*
 * Turns per-player force and rumble requests into a clamped steering-wheel force, stores it per
 * controller, and resends the stored value to each player's controls every frame. The controller
 * array stays null until the coroutine Start finds the pause controller, so every entry point
 * returns early before then. Pausing zeros and flushes every controller, and requests made while
 * paused are dropped, so the wheel stays at zero until unpaused.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;

public class DORNEMEXForceFeedbackController :  MonoLazySingleton<DORNEMEXForceFeedbackController>, IPauseListener
{
  private const float MIN_FFB_SPEED = 4.47f;	// 10 mph
	private const float MAX_FFB_SPEED = 22.4f;  // 50 mph

  private bool m_is_paused;
  /// <summary>
  /// One entry per player, at least one; index i is bound to InputSys player controls i, so
  /// controller_idx must be below that count.
  /// </summary>
  private controller_info[] m_controller;

  private void clear_ff(int controller_idx)
  {
    if (m_controller == null)
    {
      return;
    }

    // Clear then Flush sends zero at once, rather than waiting for the next Update to resend it.
    m_controller[controller_idx].Clear();
    m_controller[controller_idx].Flush();
  }

  private void clear_ff()
  {
    if (m_controller == null)
    {
      return;
    }

    for (int i = 0; i < m_controller.Length; ++i)
    {
      clear_ff(i);
    }
  }

  /// <summary>
  /// Waits frame by frame until the pause controller exists; until then m_controller is null and
  /// all methods bail out.
  /// </summary>
  private IEnumerator Start () 
  {
    DORNEMEXPauseController pc = null;
    do
    {
      yield return null;
      pc = DORNEMEXPauseController.TryGlobal();
    } while (pc == null);
    
    pc.Register(this);
    m_controller = new controller_info[Mathf.Max(CarList.GetGlobal().CountPlayers(), 1)];
    
    for (int i = 0; i < m_controller.Length; ++i)
    {
      m_controller[i] = new controller_info();
      m_controller[i].pc = InputSys.Global().GetPlayerControls(i);
    }
  }

  private void Update () 
  {
    if (m_controller == null)
    {
      return;
    }
    for (int i = 0; i < m_controller.Length; ++i)
    {
      m_controller[i].Flush();
    }
  }

  private void OnDisable()
  {
    clear_ff();
  }

  void IPauseListener.NotifyPauseStatus(bool is_paused)
  {
    m_is_paused = is_paused;

    if (is_paused)
    {
      clear_ff();
    }
  }

	public void SetForceFeedback(int controller_idx, float force, float rumble, float car_speed)
	{
    if (m_is_paused || m_controller == null)
    {
      return;
    }

		if (!GSProxy.isInstantiated)
		{
			return;
		}
		
		// The road-force share ramps from 0 at 4.47 m/s to 1 at 22.4 m/s; for example, 13.435 m/s
		// gives 0.5.
		float speedMult = Mathf.Clamp01((car_speed - MIN_FFB_SPEED) / (MAX_FFB_SPEED - MIN_FFB_SPEED));
				
		Settings.Data settings = GSProxy.playerState.GetSettingsData();

		if (!settings.wheelForceEffectsOn)
		{
			rumble *= 0.05f;
		}

		// Example: force 0.8, rumble 0.1, speedMult 0.5 and strength 1 give 0.8*0.5*0.5+0.1 = 0.3
		// before clamping to [-1, 1].
		force = (force * 0.5f * speedMult + rumble) * settings.wheelForceFeedbackStrength;

		float newForce = Mathf.Clamp(force, -1.0f, +1.0f);
    m_controller[controller_idx].Set(newForce);
	}

  public void ClearForceFeedback(int controller_idx)
  {
    clear_ff(controller_idx);
  }

  private class controller_info
  {
    public float force;
    public DORNEMEX.Input.IPlayerControls pc;

    public void Set(float f)
    {
      force = f;
    }

    public void Clear()
    {
      force = 0;
    }

    public void Flush()
    {
      pc.SetForceFeedback(force);
    }
  }
}
