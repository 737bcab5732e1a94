/*
 * Builds scrape marks from wall-scrape notifications through a SkidGenerator on this object's
 * mesh. NotifyWallScrape takes at most one point per Update cycle, and Update ends the mark after
 * three frames with no new point. Replay status changes and race-mode restarts clear everything.
 */
using UnityEngine;

public class DORNEMEXWallScrapeController : MonoBehaviour
{
	private enum State
	{
		Off,
		On,
		End
	}

	private enum EmitState
	{
		Idle,
		Starting,
		Scraping
	}

	private SkidGenerator m_sg;

	private State m_state;

	private int m_skid_continue_count;

	private EmitState m_emit_state;

	private Vector3 m_prev_loc;

	private void reset()
	{
		m_state = State.Off;
		m_emit_state = EmitState.Idle;
		m_sg.Clear();
	}

	private void notify_replay_status(bool b)
	{
		reset();
	}

	private void notify_new_race_mode(PhysType.RaceMode rm)
	{
		reset();
	}

	private void Start()
	{
		m_sg = new SkidGenerator(GetComponent<MeshFilter>(), 100, 2f, 0f, 5f, 1f / 3f);
		m_sg.AlwaysEmitStartSegment();
		m_state = State.Off;
		m_emit_state = EmitState.Idle;
		DORNEMEXReplayController.GetGlobal().StatusListener += notify_replay_status;
		DORNEMEXProviderManager.GetGlobal().GetGameMaster().RestartNewRaceModeEvent += notify_new_race_mode;
	}

	public void NotifyWallScrape(Vector3 p, Vector3 n)
	{
		if (m_state != State.On)
		{
			// Moves the point 0.0127 along the normal, off the wall surface. Alpha falls between
			// 165/255 and 224/255, because the integer Random.Range excludes 60.
			p += n * 0.0127f;
			float a = (165f + Random.Range(0, 60)) / 255f;
			switch (m_emit_state)
			{
			case EmitState.Idle:
				m_prev_loc = p;
				m_emit_state = EmitState.Starting;
				break;
			// The first point is only stored, and the mark starts from it on the next point. If
			// StartSkid fails, the stored point stays and the next point tries again.
			case EmitState.Starting:
				if (m_sg.StartSkid(m_prev_loc, p, n, a, 0.6f))
				{
					m_emit_state = EmitState.Scraping;
				}
				break;
			case EmitState.Scraping:
				m_sg.ContinueSkid(p, n, a, 0.6f);
				break;
			}
			m_state = State.On;
		}
	}

	private void Update()
	{
		switch (m_state)
		{
		case State.On:
			m_state = State.End;
			m_skid_continue_count = 3;
			break;
		case State.End:
			if (--m_skid_continue_count <= 0)
			{
				m_sg.EndSkid();
				m_state = State.Off;
				m_emit_state = EmitState.Idle;
			}
			break;
		}
	}
}
