/*
 * Builds driver standings rows from a prefab and animates them on screen. GetStandingsRows copies
 * each standings entry into a new row under the given parent, selects the player's row and, in
 * chase mode, flags rows beyond the cutoff. RunStandingsAnimationSequence slides rows one after
 * another through a shared set of timing fields, so a single eased distance curve spans every row
 * rather than restarting per row. Each coroutine entry is pushed onto a caller-supplied stack and
 * popped when it finishes. A quick-finish flag removes the per-frame waits so the loops complete
 * within one frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class DORNEMEXStandingsHelper : MonoBehaviour {
	#region inspector_fields
	//Prefabs
	[SerializeField] private GameObject m_driver_row_prefab = null;
	#endregion

	#region standings_related_structs
	/// <summary>
	/// Input for one row's slide: the row transform plus its anchored start and end positions. The
	/// start-to-end distances of all nodes are summed into the sequence's total slide distance.
	/// </summary>
	public struct StandingsAnimationNode {
		public RectTransform Xform;
		public Vector2 StartVector;
		public Vector2 EndVector;
	}
	#endregion

	/// <summary>
	/// Called after every position step of a sliding row, with the transform that just moved.
	/// </summary>
	public delegate void f_UpdateStandingsPosition(RectTransform xform);

	#region private_fields
	//Animation of move helpers
	private float m_slide_time;
	/// <summary>
	/// Seconds over which the summed distance of the whole sequence eases in and out.
	/// </summary>
	private float m_slide_total_time;
	/// <summary>
	/// Taken from realtimeSinceStartup when the sequence begins, so slide timing ignores
	/// Time.timeScale.
	/// </summary>
	private float m_slide_start_time;
	/// <summary>
	/// Distance already covered across all rows in the current sequence; each frame moves by the
	/// eased target distance minus this value.
	/// </summary>
	private float m_slide_d;
	/// <summary>
	/// Sum of the start-to-end distances of every node in the current sequence.
	/// </summary>
	private float m_slide_d_total;

    public const string RACING_UI_PREFAB_DIRECTORY = "RacingUIPrefabs";

	public const string ANIM_TRIG_SELECTED_ROW_SLIDE_IN   = "SelectedRowSlideIn";
	public const string ANIM_TRIG_SELECTED_ROW_PULSE_POINTS   = "SelectedRowPulsePoints";

	private f_UpdateStandingsPosition m_update_standings_position;

	#endregion
	/// <summary>
	/// Returns one row component per standings entry, in array order. The selected row is the one
	/// whose array index equals GetPlayerPos().
	/// </summary>
	public List<DriverStandingsRow> GetStandingsRows(SeasonStandingsHelper.DriverStandingsInfo[] standings, GameObject standings_data_rect, bool is_chase) {
		List<DriverStandingsRow> ret = new List<DriverStandingsRow>();
		int player_pos = SeasonStandingsHelper.GetPlayerPos();
       	 	for (int i = 0; i < standings.Length; i++) {
			// Only these eight fields are carried into the fresh info handed to the row.
			SeasonStandingsHelper.DriverStandingsInfo item = new SeasonStandingsHelper.DriverStandingsInfo();
			item.number = standings[i].number;
			item.driver = standings[i].driver;
			item.numTexture = standings[i].numTexture;
			item.plusMinusPoints = standings[i].plusMinusPoints;
			item.championshipPoints = standings[i].championshipPoints;
			item.playoffPoints = standings[i].playoffPoints;
			item.position = standings[i].position;
			item.wins = standings[i].wins;
			bool is_selected = i == player_pos;
			// Position 3, for example, yields a GameObject named "DriverRow 3".
			GameObject go = create_driver_row(item, "DriverRow " + item.position, standings_data_rect, is_chase, is_selected);
			DriverStandingsRow standings_row = go.GetComponent<DriverStandingsRow>();
			ret.Add(standings_row);
	    	}
		return ret;
	}
	/// <summary>
	/// idx is zero-based and must be strictly past the cutoff index: with a cutoff of 15, index 15
	/// is safe and index 16 onward is in danger.
	/// </summary>
	private bool in_elimination_danger(int idx) {
		return (idx) > SeasonStandingsHelper.GetChaseCutoffIdx();
	}
	private GameObject create_driver_row(SeasonStandingsHelper.DriverStandingsInfo driver_standings_info, string name, GameObject parent, bool is_chase, bool is_selected=false) {
		//create row under standings
		GameObject row = (GameObject)Instantiate(m_driver_row_prefab, new Vector3(0, 0, 0), Quaternion.identity);
		row.SetActive(true);

		row.name = name;
		// worldPositionStays is false, so the row takes its local layout from the parent instead
		// of keeping the origin it was instantiated at.
		row.transform.SetParent(parent.transform, false);
		DriverStandingsRow driverStandingsRow = row.GetComponent<DriverStandingsRow>();
		driverStandingsRow.SetIsChaseMode(is_chase);
		// The 1-based position is converted to an index, so position 17 checks index 16. The
		// danger flag can only be true in chase mode.
		driverStandingsRow.UpdateRow(driver_standings_info, (is_chase && in_elimination_danger(driver_standings_info.position-1)));
		driverStandingsRow.SetSelected(is_selected);
		return row;
	}
	public GameObject CreateDriverRow(SeasonStandingsHelper.DriverStandingsInfo driver_standings_info, string name, GameObject parent, bool is_chase, bool is_selected=false){
		return create_driver_row(driver_standings_info, name, parent, is_chase, is_selected);
	}

	/// <summary>
	/// Counts the player's points from the recent season value up to the current value, writing
	/// both text fields once per frame and playing a count sound on each step. The loop is
	/// inclusive: going from 40 to 43 shows 40, 41, 42 and 43. If the recent value is already
	/// higher, the loop is skipped. Afterwards it pulses the row and pops one entry from the stack;
	/// Pop throws on an empty stack.
	/// </summary>
	public IEnumerator CountUpPlayerPoints(GameObject player_standings_row, SeasonStandingsHelper.DriverStandingsInfo[] player_current_standings, Stack<IEnumerator> coroutine_stack, SeasonStandingsHelper.DriverStandingsInfo player_recent_season_standing, QuicklyFinishAnimation quick_finish)
	{
		DriverStandingsRow player_row = player_standings_row.GetComponent<DriverStandingsRow>();
		SeasonStandingsHelper.DriverStandingsInfo player_current_standing = player_current_standings[SeasonStandingsHelper.GetPlayerPos()];
		int points = player_recent_season_standing.championshipPoints;
		while(points <= player_current_standing.championshipPoints)
		{
			// Checked on every step, so setting quick finish mid-count finishes the remaining
			// steps in the same frame.
			if(!quick_finish.shouldQuicklyFinishAnimation)
			{
				yield return null;

				UISoundPlayer.PlayCount();
			}

			player_row.m_championship_points.text = points.ToString();
			player_row.m_selected_championship_points.text = points.ToString();

			points++;
		}

		// Writes the exact final value, including when the loop never ran.
		player_row.m_championship_points.text = player_current_standing.championshipPoints.ToString();
		player_row.m_selected_championship_points.text = player_current_standing.championshipPoints.ToString();

		pulse_selected_points(player_standings_row);

		coroutine_stack.Pop();

		yield break;
	}

	/// <summary>
	/// Resets the shared timing, sums all distances and stores the callback, then runs each row's
	/// move to completion before starting the next. The start time is set once for the whole
	/// sequence. For example, with rows moving 100 and 50 units, the total is 150, and halfway
	/// through the time SmoothStep gives 75. The first row stops at 100, and the second continues
	/// from m_slide_d = 100.
	/// </summary>
	public IEnumerator RunStandingsAnimationSequence(StandingsAnimationNode[] standings_animations, float t, Stack<IEnumerator> coroutine_stack, f_UpdateStandingsPosition update_standings_position, QuicklyFinishAnimation quick_finish) {
		//reset the slide animation timing vars
		m_slide_d = 0;
		m_slide_d_total = 0;
		for (int i = 0; i < standings_animations.Length; ++i) {
			m_slide_d_total += Vector2.Distance(standings_animations[i].StartVector, standings_animations[i].EndVector);
		}
		m_update_standings_position = update_standings_position;

		m_slide_total_time = t;
		m_slide_time = 0;
		m_slide_start_time = Time.realtimeSinceStartup;

		//run through each row in the animation
		for (int i = 0; i < standings_animations.Length; ++i) {
			//push the row on top of the stack
			coroutine_stack.Push(move_to_position_with_ease_in_out(standings_animations[i].Xform, standings_animations[i].EndVector, quick_finish));

			//rundown the stack
			yield return StartCoroutine(coroutine_stack.Peek());

			//it's complete so remove it from the stack
			coroutine_stack.Pop();
		}
		yield break;
	}
	/// <summary>
	/// Moves only the y coordinate toward end_vector and keeps x. The loop exits only once
	/// anchoredPosition equals end_vector exactly, which the snap step guarantees.
	/// </summary>
	private IEnumerator move_to_position_with_ease_in_out(RectTransform xform, Vector2 end_vector, QuicklyFinishAnimation quick_finish) {
        	Vector2 new_xform_position = default(Vector2);
		while (!xform.anchoredPosition.Equals(end_vector)) {
			int direction = ((end_vector.y - xform.anchoredPosition.y) >= 0 ? 1 : -1);
			m_slide_time = Time.realtimeSinceStartup - m_slide_start_time;
			// After the total time has passed, t exceeds 1; Mathf.SmoothStep clamps it, so the
			// target becomes the full distance. Quick finish forces t = 1, covering all remaining
			// distance in one step.
			float t = (quick_finish.shouldQuicklyFinishAnimation ? 1.0f : (m_slide_time / m_slide_total_time));
			// The part of the eased curve not yet consumed by this or earlier rows in the
			// sequence.
			float increment = Mathf.SmoothStep(0, m_slide_d_total, t) - m_slide_d;

			//calc the new position for the graphic
			new_xform_position.x = xform.anchoredPosition.x;
			new_xform_position.y = xform.anchoredPosition.y + increment * direction;

			//check if close enough, or orbited beyond the designated end
			if ((direction * end_vector.y - direction * new_xform_position.y) <= 1.0f) {
				// Records the real distance moved by the snap, so m_slide_d stays in step with the
				// curve for the next row.
				increment = Vector2.Distance(xform.anchoredPosition, end_vector);
				new_xform_position = end_vector;
			}
			xform.anchoredPosition = new_xform_position;
			m_slide_d += increment;
			m_update_standings_position(xform);

			if(!quick_finish.shouldQuicklyFinishAnimation)
			{
				yield return null;
			}



		}
		yield break;
	}

	public void PulseSelectedPoints(GameObject player_standings_row) {
		pulse_selected_points(player_standings_row);
	}

	/// <summary>
	/// Needs an Animator on the row object; fires the pulse trigger and plays the big presentation
	/// sound.
	/// </summary>
	private void pulse_selected_points(GameObject player_standings_row) {
		Animator animator = player_standings_row.GetComponent<Animator>();
		animator.SetTrigger(DORNEMEXStandingsHelper.ANIM_TRIG_SELECTED_ROW_PULSE_POINTS);
		Overlay.OverlayHelper.PlaySound(UISound.PresentBig);
	}

    /// <summary>
    /// Fires the slide-in trigger on the row's Animator.
    /// </summary>
    public void SlidePlayerOntoScreen(GameObject player_standings_row) {
        Animator animator = player_standings_row.GetComponent<Animator>();
        animator.SetTrigger(DORNEMEXStandingsHelper.ANIM_TRIG_SELECTED_ROW_SLIDE_IN);
    }

    /// <summary>
    /// Sets the Animator bool "QuickFinish" to the given value.
    /// </summary>
    public void SetQuickFinish(GameObject player_standings_row, bool quick_finish) {
        Animator animator = player_standings_row.GetComponent<Animator>();
		animator.SetBool("QuickFinish", quick_finish);
    }
}
