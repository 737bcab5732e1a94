/*
 * Drives the get-ready and go-flag animations from the approximate time to the green light, in
 * race mode only. OnEnable picks the starting state from the current time to green, and Update
 * advances through the states in order, firing animator triggers. IsTimeToShowAllOverlays reports
 * when the go flag has appeared; other race modes go straight to Done.
 */
using UnityEngine;

using Overlay;

public class VS321Go : MonoBehaviour
{
	enum State
	{
		WaitingForReady,
		DisplayingReady,
		WaitingForGo,
		DisplayingGo,
		Done,
		Invalid,
	}
	private const float	DISPLAY_GET_READY_MARK = 2.6f;
	private const float	HIDE_GET_READY_MARK = .5f;
	private const string ANIM_TRIG_FADE_IN_GET_READY = "FadeInGetReady";
	private const string ANIM_TRIG_FADE_OUT_GET_READY = "FadeOutGetReady";
	private const string ANIM_TRIG_DISPLAY_GET_READY = "DisplayGetReady";
	private const string ANIM_TRIG_SLIDE_IN_FLAG = "SlideInFlag";
	private const string ANIM_TRIG_SLIDE_OUT_FLAG = "SlideOutFlag";
	private const string ANIM_TRIG_HIDE_ALL = "HideAll";

	private Animator	m_animator;
	private State		m_state;
	private float		m_go_time_remaining;

	private static float	get_time_to_green()
	{
		return DORNEMEXGameMaster.GetGlobal().GetApproxTimeToGreen();
	}

	private void Awake()
	{
		m_animator = GetComponent<Animator>();
	}

	private void OnEnable()
	{
		if (PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE)
		{
			float	eta_to_green = get_time_to_green();

			// Example: 1.0 seconds to green lies between the 0.5 and 2.6 marks, so the get-ready
			// text is displayed at once without fading in.
			if (eta_to_green > DISPLAY_GET_READY_MARK)
			{
				m_state = State.WaitingForReady;
				m_animator.SetTrigger(ANIM_TRIG_HIDE_ALL);
			}
			else if (eta_to_green > HIDE_GET_READY_MARK)
			{
				m_state = State.DisplayingReady;
				m_animator.SetTrigger(ANIM_TRIG_DISPLAY_GET_READY);
			}
			else if (eta_to_green > 0)
			{
				m_state = State.WaitingForGo;
				m_animator.SetTrigger(ANIM_TRIG_HIDE_ALL);
			}
			else
			{
				// m_go_time_remaining is not set on this path, so it still holds -1 or 0, and the
				// slide-out trigger fires on the first Update.
				m_state = State.DisplayingGo;
				m_animator.SetTrigger(ANIM_TRIG_HIDE_ALL);
			}
		}
		else
		{
			m_state = State.Done;
		}
	}
	private void OnDisable()
	{
		m_state = State.Invalid;
		m_go_time_remaining = -1;
	}

	// Update is called once per frame
	void Update ()
	{
		switch (m_state)
		{
		case State.WaitingForReady:
			if (get_time_to_green() <= DISPLAY_GET_READY_MARK)
			{
				m_animator.SetTrigger(ANIM_TRIG_FADE_IN_GET_READY);
				m_state = State.DisplayingReady;
			}
			break;
		case State.DisplayingReady:
			if (get_time_to_green() <= HIDE_GET_READY_MARK)
			{
				m_animator.SetTrigger(ANIM_TRIG_FADE_OUT_GET_READY);
				m_state = State.WaitingForGo;
			}
			break;
		case State.WaitingForGo:
			if (get_time_to_green() <= 0)
			{
				// The go flag stays up for 2 seconds of accumulated frame time before it slides
				// out.
				m_go_time_remaining = 2;
				m_state = State.DisplayingGo;
				m_animator.SetTrigger(ANIM_TRIG_SLIDE_IN_FLAG);
			}
			break;
		case State.DisplayingGo:
			m_go_time_remaining -= Time.deltaTime;
			if (m_go_time_remaining < 0)
			{
				m_animator.SetTrigger(ANIM_TRIG_SLIDE_OUT_FLAG);
				m_state = State.Done;
			}
			break;
		}
	}
	/// <summary>
	/// Returns false while the component is disabled, since OnDisable sets the Invalid state.
	/// </summary>
	public bool	IsTimeToShowAllOverlays()
	{
		return m_state == State.Done || m_state == State.DisplayingGo;
	}
}
