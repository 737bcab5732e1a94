/*
 * Drives one looping tire-squeal audio source from a car's per-wheel physics packet. Start
 * configures the source and registers for pause only when sound is enabled. UpdateState, called
 * from outside with each packet, folds all four wheels through add_skid into an average pitch and
 * volume, and NotifyPauseStatus pauses or resumes the same source.
 */
using UnityEngine;

public class DORNEMEXTireSoundController : MonoBehaviour, IPauseListener
{
	public AudioSource m_as;

	private bool m_is_enabled;

	private void create_as(AudioSource aud_s)
	{
		aud_s.playOnAwake = false;
		aud_s.clip = DORNEMEXProviderManager.GetGlobal().GetRaceDaySoundsProvider().GetSquealClip();
		aud_s.loop = true;
		aud_s.spatialBlend = 1f;
		aud_s.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;
		aud_s.volume = 0f;
	}

	/// <summary>
	/// Returns 1 and adds this wheel's pitch and volume when skid &gt; 0, otherwise returns 0 and
	/// adds nothing. Only the three listed surfaces give volume: skid 1.3 gives (1.3-0.8)*2 = 1.0,
	/// times 0.6 = 0.6, and the 0.8 cap is reached at a skid of about 1.47. A skidding wheel on any
	/// other surface still counts, with volume 0 and pitch exactly 1.
	/// </summary>
	private static int add_skid(ref float freq_acc, ref float vol_acc, float skid, PhysType.SurfaceType surface)
	{
		int result = 0;
		bool flag = (int)surface == 0 || surface == PhysType.SurfaceType.TERRAIN_APRON || surface == PhysType.SurfaceType.TERRAIN_TRACK_ASPHALT;
		if (skid > 0f)
		{
			float value = 0f;
			float num = 0f;
			if (flag && skid > 0.8f)
			{
				num = (skid - 0.8f) * 2f;
			}
			value = DORNEMEXMath.Min(num * 0.6f, 0.8f);
			float num2 = 1f;
			if (value > 0f && skid < 4f)
			{
				num2 += DORNEMEXMath.Map(0f, 1f, -0.1f, 0.1f, Random.value);
			}
			freq_acc += num2;
			vol_acc += value;
			return 1;
		}
		return result;
	}

	private void Start()
	{
		m_is_enabled = DORNEMEXProviderManager.GetGlobal().IsSoundEnabled();
		if (m_is_enabled)
		{
			create_as(m_as);
			DORNEMEXPauseController.GetGlobal().Register(this);
		}
	}

	void IPauseListener.NotifyPauseStatus(bool paused)
	{
		if (m_is_enabled)
		{
			if (paused)
			{
				m_as.Pause();
			}
			else
			{
				m_as.UnPause();
			}
		}
	}

	public void UpdateState(bool is_focus, PhysType.LCarPacket cp)
	{
		if (!m_is_enabled)
		{
			return;
		}
		float freq_acc = 0f;
		float vol_acc = 0f;
		int num = 0;
		num += add_skid(ref freq_acc, ref vol_acc, cp.wheel_lf.skid_amount, cp.wheel_lf.surface);
		num += add_skid(ref freq_acc, ref vol_acc, cp.wheel_rf.skid_amount, cp.wheel_rf.surface);
		num += add_skid(ref freq_acc, ref vol_acc, cp.wheel_lr.skid_amount, cp.wheel_lr.surface);
		num += add_skid(ref freq_acc, ref vol_acc, cp.wheel_rr.skid_amount, cp.wheel_rr.surface);
		if (num > 0)
		{
			// Averages over skidding wheels only, so two asphalt wheels at 0.6 each give 0.6, then
			// 0.431 after scaling, then a volume of 0.215 once halved. When nothing skids, the
			// pitch keeps its last value.
			vol_acc /= (float)num;
			freq_acc /= (float)num;
			vol_acc *= 0.71819997f;
			if (!is_focus)
			{
				vol_acc *= 0.3f;
			}
			m_as.pitch = freq_acc;
			m_as.volume = vol_acc / 2f;
		}
		else
		{
			m_as.volume = 0f;
		}
		if (!m_as.isPlaying)
		{
			m_as.Play();
		}
		if (DORNEMEXGameMaster.GetGlobal().GetCurrentViewportCount() > 1)
		{
			SplitScreenAudioHack.AdjustAudioSourceForSplitScreen(m_as, 50f, 1.5f);
		}
	}
}
