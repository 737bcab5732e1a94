/*
 * Records one AI diagnostics packet per physics tick for a single car and draws the current packet
 * as world gizmos and an on-screen panel. UpdateRecording pulls a packet from PhysDLL for
 * m_car_index and stores it in m_list at the tick index. UpdatePlayback copies the stored packet
 * back into m_last_pkt, which both Update and do_onGUI read. Awake allocates the array, texture
 * and gizmo drawer and hooks the late-start and GUI events. do_late_start then registers with the
 * replay controller and the race-mode restart event. Initialize must set the car index before
 * recording means anything.
 */
using UnityEngine;
using DORNEMEX;
using CalmeNo;

namespace AIDebug
{
        /// <summary>
        /// One diagnostics snapshot for one car. It is filled by PhysDLL.AIGetDiags, so its layout
        /// has to match the packet that call writes.
        /// </summary>
        public struct Diags
	{
		public TargetInfo targ_info;

		/// <summary>
		/// Bit set of messages: bit i set means AIDebugMessage value i is active. For example, 5
		/// (binary 101) shows UPSIDE_DOWN and ANTISTRAND.
		/// </summary>
		public long msg;
		public Point2D p;	// position
		public Point2D v;	// velocity
		public float steer;
		public float lite_steer;
		public float brake;
		public float throttle;
		public float skill_factor;
		public float cur_track_wid;
		public int contact_car;
		public int prox_cnt;
		/// <summary>
		/// -1 means no car; both Update and do_onGUI test for it before drawing the hate marker or
		/// label.
		/// </summary>
		public int hate_car;
		/// <summary>
		/// Marshalled as a fixed inline block of 8 ProxerInfo entries; only the first prox_cnt are
		/// read by draw_soc.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=8)]
		public ProxerInfo[] prox;

		/// <summary>
		/// A default, all-zero packet reads as invalid because its skill_factor is 0. Playback
		/// outside the recorded range yields such a packet, so the GUI panel and hate marker
		/// disappear.
		/// </summary>
		public bool IsValid()
		{
			return skill_factor > 0.01f;
		}
	}
}


// captures AIDebug.Diags every physics tick.
// the capture stores the diags packets in a giant array.
public class MGIAIDiagnostic : MonoBehaviour, IReplayableElement
{
	/// <summary>
	/// Capacity of m_list in ticks; ticks outside [0, 18000) are neither stored nor played back.
	/// </summary>
	const int MAX_TICKS = 18000;


	AIDebug.Diags[] m_list;
	AIDebug.Diags m_last_pkt;
	int m_car_index;
	bool m_show_centerline;
	/// <summary>
	/// Tick most recently recorded or played; shown as the "tick" label.
	/// </summary>
	int m_last_tick;
	/// <summary>
	/// Highest tick recorded so far, used to bound the lateral-speed history range.
	/// </summary>
	int m_max_tick;
	DORNEMEXGizmos m_gz;
	Texture2D m_white_tex;
	const int VIEWPORT_IDX = 0;
	const float DEF_RECT_HIT = 30f;

	/// <summary>
	/// The order here is part of the data: each value's index is its bit position in Diags.msg, so
	/// inserting or reordering entries relabels every later message.
	/// </summary>
	enum AIDebugMessage
	{
		UPSIDE_DOWN,
		DISABLED,
		ANTISTRAND,
		GRT_COASTING,
		PIT_TARGET,
		YELL_TARGET,
		FOUROFF,
		BUMP,
		PIT_LAT_VIOLATION,
		PIT_DESIRE,
		PIT_LEAVING,
		CRASH,
		ASLEEP,
		PASSOVER_ON_R,
		PASSOVER_ON_L,
		PITTING_TARG,
		AASS_ON_L,
		AASS_ON_R,
		CHECK_2FORCE,
		CHECKERACT_L,
		CHECKERACT_R,
		APPLY_CHECK,
		CONTACT_ENGAGE,
		CONTACT_FLIP,
		CONTACT_LOCK,
		CONTACT_ON_L,
		CONTACT_ON_R,
		CONTACT_N_SLOW,
		CONTACT_GOODMARGIN,
		CONTACT_TOOFAR,
		APPLY_CONTACT,
		LONSLAM,
		PREGREEN_EASE,
		LONYIELD,
		LONFORCE,
		DONTMOVE,
		STEER_HYSTERIA,
		PUSHPASS_FREEZE,
		EXCEPTION,
		CONTACT_INTO_CHECKED_CAR,
		CONTACT_INHIBITED_BY_CHECKED_CAR,
		RACETARGET_LAT_ADJUST
	}

	void notify_new_race_mode(PhysType.RaceMode rm)
	{
		m_list.Initialize();
	}

	// assumes the replay controller will call UpdateRecording or UpdatePlayback at
	// the proper time for the replay.
	void notify_replay_status(bool is_replay)
	{
		// we're leaving replay mode. clean up the array.
		if (!is_replay)
			m_list.Initialize();
	}

	/// <summary>
	/// Only in-range ticks fetch and store a packet; an out-of-range tick leaves m_last_pkt and
	/// both tick fields as they were.
	/// </summary>
	void IReplayableElement.UpdateRecording(int tick)
	{
		// in this example, we save data and anticipate a global timeline/tick in the world
		if (tick >= 0 && tick < m_list.Length)
		{
			PhysDLL.AIGetDiags(out m_last_pkt, m_car_index);
			m_last_tick = tick;
			m_max_tick = tick;
			m_list[tick] = m_last_pkt;
		}
	}

	/// <summary>
	/// m_last_tick is set even when the tick is out of range, so the tick label keeps advancing
	/// while an invalid packet hides the rest.
	/// </summary>
	void IReplayableElement.UpdatePlayback(int tick)
	{
		m_last_tick = tick;
		// in this example, we anticipate a global timeline/tick in the world
		if (tick >= 0 && tick < m_list.Length)
		{
			m_last_pkt = m_list[tick];
		}
		else
		{
			m_last_pkt = default(AIDebug.Diags);
		}
	}

	void do_late_start()
	{
		// Registration happens on late start rather than in Awake, after the relayer fires
		// e_OnLateStart.
		DORNEMEXReplayController.GetGlobal().StatusListener += notify_replay_status;
		DORNEMEXReplayController.GetGlobal().Register(this);
		DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += notify_new_race_mode;
	}

	void make_white_tex()
	{
		m_white_tex = new Texture2D(1, 1);
		m_white_tex.SetPixel(0, 0, Color.white);
		m_white_tex.Apply();

	}

	/// <summary>
	/// Casts straight down from height 100 for up to 200 units against the Terrain layer only. On a
	/// hit it returns the hit point lifted 2 units: terrain at y 12 gives y 14, so gizmos sit above
	/// the ground.
	/// </summary>
	static Vector3 get_3d_v(Point2D p, out RaycastHit hit)
	{
		int layer_mask = 1 << LayerMask.NameToLayer("Terrain");
		Vector3 pos = new Vector3(p.x, 100, p.y);
		float terr_h = 0;
		if (Physics.Raycast(pos, Vector3.down, out hit, 200, layer_mask))
		{
			terr_h = hit.point.y;
		}
		return new Vector3(hit.point.x, terr_h + 2f, hit.point.z);
	}

	static Vector3 get_3d_v(Point2D p)
	{
		RaycastHit hit;
		return get_3d_v(p, out hit);
	}


	/// <summary>
	/// Asks PhysDLL for centerline points by index 0, 1, 2 and so on until it returns false. For
	/// each segment it draws a white crossbar perpendicular to seg.r (turned right), spanning the
	/// segment width centered on seg.p. A width of 10 puts the ends 5 units to either side.
	/// </summary>
	void draw_centerline()
	{
		AIDebug.ILSeg seg = new AIDebug.ILSeg();
		int gotten_points = 0;
		while (true)
		{
			if (!PhysDLL.ILResGetCenterlinePoint(out seg, gotten_points))
				break;
			var wr = Util.TurnRight(seg.r);

			var a = Point2D.AddScaled(seg.p, wr, seg.width * 0.5f);
			var b = Point2D.AddScaled(seg.p, wr, seg.width * -0.5f);

			m_gz.DrawLine(Color.white, get_3d_v(a), get_3d_v(b));
			seg = new AIDebug.ILSeg();
			++gotten_points;
		}
	}

	/// <summary>
	/// Draws a white sphere at the race target and a blue sphere at that target pushed along
	/// ti.right by race_moveout, joined by a blue line. The yellow check target and green contact
	/// target are drawn only when they are more than 0.05 units from the adjusted and check targets
	/// respectively. Squared distances are compared against 0.05 squared to avoid a square root.
	/// </summary>
	void draw_target_gizmos()
	{
		var ti = m_last_pkt.targ_info;
		var targ = get_3d_v(ti.race_targ);

		var adj = Point2D.AddScaled(ti.race_targ, ti.right, ti.race_moveout);
		var adj3d = get_3d_v(adj);

		m_gz.DrawSphere(Color.white, targ, 0.25f);
		m_gz.DrawSphere(Color.blue, adj3d, 0.25f);

		m_gz.DrawLine(Color.blue, targ, adj3d);
		if (Util.DistanceBetweenSqr(adj, ti.check_targ) > DORNEMEXMath.Square(0.05f))
		{
			// the yellow pencil
			Vector3 check3d = get_3d_v(ti.check_targ);
			m_gz.DrawSphere(Color.yellow, check3d, 0.25f);
			m_gz.DrawLine(Color.yellow, adj3d, check3d);
		}

		if (Util.DistanceBetweenSqr(ti.contact_targ, ti.check_targ) > DORNEMEXMath.Square(0.05f))
		{
			// the green marker
			Vector3 contact3d = get_3d_v(ti.contact_targ);
			m_gz.DrawSphere(Color.green, contact3d, 0.25f);
			m_gz.DrawLine(Color.green, adj3d, contact3d);
		}
	}

	/// <summary>
	/// Draws a black 1.5-unit bar above and behind the car. It overlays a fill of width 1.5·u that
	/// is left-aligned: u 0.5 gives w 0.75 and xoffs −0.375, covering the left half. The fill is
	/// white when the gauge is full, otherwise yellow, and is skipped at 0.01 or below.
	/// </summary>
	void draw_draft_diags()
	{
		var pos = this.transform.position + (this.transform.up * 0.85f) + (this.transform.forward * -2.45f);
		m_gz.DrawCube(Color.black, pos, new Vector3(1.5f, 0.05f, 0.05f), this.transform.rotation);
		var pgi = DORNEMEXPhysXProvider.GetGlobal();
		var p = pgi.GetCarPacket(m_car_index);

		float u = p.draft_gauge;
		if (u > 0.01f)
		{
			u = DORNEMEXMath.Min(u, 1f);
			float w = 1.5f * u;
			float xoffs = (-1.5f + w) * 0.5f;
			m_gz.DrawCube(u == 1f ? Color.white : Color.yellow, pos + (this.transform.right * xoffs) + (this.transform.forward * -0.05f), new Vector3(w, 0.05f, 0.05f), this.transform.rotation);
		}
	}

	/// <summary>
	/// NotifyFrameStart runs before any draw call each frame. The draft bar and the red hate cube
	/// are drawn for every car, but target and centerline gizmos only for the car focused in
	/// viewport 0.
	/// </summary>
	void Update()
	{
                m_gz.NotifyFrameStart();
                draw_draft_diags();
                if (m_last_pkt.IsValid() && m_last_pkt.hate_car != -1)
                {
                        var stupid = this.transform.position + (this.transform.up * 1.5f);
                        m_gz.DrawCube(Color.red, stupid, new Vector3(0.2f, 0.2f, 0.2f), this.transform.rotation);

                }

		if (DORNEMEXGameMaster.GetGlobal().GetFocusCar(VIEWPORT_IDX) != m_car_index)
			return;

                draw_target_gizmos();
                if (m_show_centerline)
                        draw_centerline();
	}

	/// <summary>
	/// Bar starting at x and extending max_wid·f. Min/Max let a negative f grow leftward: x 400,
	/// max_wid 200, f −0.5 gives a rect from 300 to 400.
	/// </summary>
	void draw_horiz_rect(Color col, float x, float y, float max_wid, float hit, float f)
	{
		GUI.color = col;
		var xx = DORNEMEXMath.Min(x, x + max_wid * f);
		var xxx = DORNEMEXMath.Max(x, x + max_wid * f);
		var r = new Rect(xx, y, xxx - xx, hit);
		GUI.DrawTexture(r, m_white_tex);
	}

	/// <summary>
	/// Vertical counterpart of draw_horiz_rect; a negative f grows upward from y.
	/// </summary>
	void draw_vert_rect(Color col, float x, float y, float max_hit, float wid, float f)
	{
		GUI.color = col;

		var yy = DORNEMEXMath.Min(y, y + max_hit * f);
		var yyy = DORNEMEXMath.Max(y, y + max_hit * f);
		var r = new Rect(x, yy, wid, yyy - yy);
		GUI.DrawTexture(r, m_white_tex);
	}

	void draw_wheel_load(float x, float y, float load, bool skid)
	{
		draw_vert_rect(skid ? Color.white : Color.red, x, y, 120f, 80f, load);

		GUI.color = Color.black;
		GUI.Label(new Rect(x, y, 100f, DEF_RECT_HIT), load.ToString());
	}

	/// <summary>
	/// C toggles centerline drawing; H calls ReloadAiSkill with 100.
	/// </summary>
	void handle_key()
	{
		if (Event.current.keyCode == KeyCode.C)
		{
			m_show_centerline = !m_show_centerline;
		}
		if (Event.current.keyCode == KeyCode.H)
		{
			DORNEMEXGameMaster.GetGlobal().ReloadAiSkill(100);
		}

	}

	static bool IsReal(float f)
	{
		return !(float.IsNaN(f) || float.IsInfinity(f));
	}

	/// <summary>
	/// Places a car rectangle in the overhead panel. Lateral x is mapped across ±track_wid/2 to the
	/// panel width. Longitudinal y is mapped over the fixed span −5 to 70, with larger y nearer the
	/// top. The rectangle is 1.905 units wide and 5.334 long in those same scales. A track width
	/// below 1 is replaced by 50, which keeps the division and mapping finite.
	/// </summary>
	void draw_soc_car(Rect track_rect, float track_wid, float x, float y, Point2D dv, Color c)
	{
		DORNEMEXDebug.Assert(IsReal(track_wid));
		DORNEMEXDebug.Assert(IsReal(y));
		DORNEMEXDebug.Assert(IsReal(y));

		if (track_wid < 1f)
			track_wid = 50f;
		float cx = DORNEMEXMath.Map(-track_wid / 2, track_wid / 2, track_rect.x, track_rect.x + track_rect.width, x);
		// fixed dist map of [-5.0, 70]
		float cy = DORNEMEXMath.Map(-5f, 70f, track_rect.y + track_rect.height, track_rect.y, y);
		float wid = track_rect.width * 1.905f / track_wid;
		float hit = track_rect.height * 5.334f / 75f;
		var r = new Rect(cx - wid / 2, cy, wid, hit);
		GUI.color = c;
		GUI.DrawTexture(r, m_white_tex);
	}

	/// <summary>
	/// Draws a half-transparent black backdrop and then this car in grey at y 0 and its own lateral
	/// position. Each of the first prox_cnt neighbours is drawn at that position plus its dl
	/// offset, in red if it is contact_car and yellow otherwise.
	/// </summary>
	void draw_soc(Rect track_rect, AIDebug.Diags aid)
	{
		var cur_track_wid = aid.cur_track_wid;
		var xy = aid.p;
		var prox = aid.prox;
		var prox_cnt = aid.prox_cnt;

		DORNEMEXDebug.Assert(IsReal(cur_track_wid));
		DORNEMEXDebug.Assert(IsReal(xy.x));
		DORNEMEXDebug.Assert(IsReal(xy.y));

		// black outline of gate
                GUI.color = new Color(0, 0, 0, 0.5f);
                GUI.DrawTexture(track_rect, m_white_tex);
                draw_soc_car(track_rect, cur_track_wid, xy.x, 0, new Point2D(0, 0), Color.grey);
		for (int i = 0; i < prox_cnt; ++i)
		{
			var pr = prox[i];
			DORNEMEXDebug.Assert(pr.car_number >= 0 && pr.car_number < 60);
			bool left_or_right = pr.car_number == aid.contact_car;
			var c = left_or_right ? Color.red : Color.yellow;
			draw_soc_car(track_rect, cur_track_wid, xy.x + pr.dl.x, pr.dl.y, pr.dv, c);
		}
	}


	/// <summary>
	/// Runs only for the car focused in viewport 0. A KeyDown event is routed to handle_key and
	/// nothing is drawn for it. An invalid packet draws nothing either. Labels stack down in
	/// 20-pixel rows: skill, tick, optional hate car, then one row per set msg bit.
	/// </summary>
	void do_onGUI()
	{
		if (DORNEMEXGameMaster.GetGlobal().GetFocusCar(VIEWPORT_IDX) != m_car_index)
			return;

		if (Event.current.GetTypeForControl(0) == EventType.KeyDown)
		{
			handle_key();
			return;
		}

		var diags = m_last_pkt;
		if (!diags.IsValid())
			return;

		GUI.contentColor = Color.black;

		float y = 20f;
		GUI.Label(new Rect(20, y, 300, 20), string.Format("skill {0}", diags.skill_factor));
		y += 20;
		GUI.Label(new Rect(20, y, 300, 20), string.Format("tick {0}", m_last_tick));
		y += 20;
		if (diags.hate_car != -1)
		{
			GUI.Label(new Rect(20, y, 300, 20), string.Format("HATES CAR {0}", diags.hate_car));
			y += 20;
		}
		int idx = 0;
		// Shifts msg right one bit per step and stops once the remaining bits are zero or 64 bits
		// have been read. The 64 cap ends the loop even if the sign bit keeps the shifted value
		// nonzero. A set bit beyond the enum's range prints as its number.
		for (long l = diags.msg; idx < 64 && l != 0; l = l >> 1, ++idx)
		{
			string text;
			if ((l & 1) == 0)
				continue;
			text = ((AIDebugMessage)idx).ToString();
			var r = new Rect(20, y, 300, 20);
			GUI.Label(r, text);
			y += 20;
		}

		// The input panel is half the screen wide and centered, with three 30-pixel rows for
		// steer, lite steer and brake/throttle. Each bar starts at the screen center and can reach
		// a quarter screen either way.
		float wid = Screen.width * 0.5f, wid2 = Screen.width / 2;
		float ystart = 50f, hit_of_one_step = DEF_RECT_HIT, ycur = ystart;

		GUI.color = new Color(0, 0, 0, 0.5f);
		GUI.DrawTexture(new Rect(wid2 - wid / 2, ystart, wid, hit_of_one_step * (3)), m_white_tex);

		// inputs
		if (DORNEMEXMath.Abs(diags.steer) > 0.001f)
		{
			draw_horiz_rect(Color.blue, wid2, ycur, wid / 2, hit_of_one_step, diags.steer);
		}

		ycur += hit_of_one_step;

		if (DORNEMEXMath.Abs(diags.lite_steer) > 0.001f)
		{
			draw_horiz_rect(Color.black, wid2, ycur, wid / 2, hit_of_one_step, diags.lite_steer);
		}

		ycur += hit_of_one_step;

		if (diags.brake > 0f)
		{
			// Brake is negated so it grows left while throttle grows right in the same row.
			draw_horiz_rect(Color.red, wid2, ycur, wid / 2, hit_of_one_step, -diags.brake);
		}
		if (diags.throttle > 0f)
		{
			draw_horiz_rect(Color.green, wid2, ycur, wid / 2, hit_of_one_step, diags.throttle);
		}
		ycur += hit_of_one_step;

		// The overhead panel is a fifth of the screen wide and three quarters tall, inset 30
		// pixels from the top-right corner.
		float soc_wid = Screen.width / 5, soc_hit = Screen.height * 0.75f;
		var soc_rect = new Rect(Screen.width - soc_wid - DEF_RECT_HIT, DEF_RECT_HIT, soc_wid, soc_hit);
		draw_soc(soc_rect, diags);


		bool show_lat_speeds = false;

		 
		if (show_lat_speeds)   
		{
		int from = DORNEMEXMath.iMax(m_last_tick - 256, 0);
		int to = DORNEMEXMath.iMin(m_last_tick, m_max_tick) + 1;
			float low_ls = float.MaxValue, high_ls = float.MinValue;
			for (int i = from; i < to; i++)
			{
				var ls = m_list[i].v.y;
				low_ls = DORNEMEXMath.Min(low_ls, ls);
				high_ls = DORNEMEXMath.Max(high_ls, ls);
			}
			float mm = DORNEMEXMath.Max(DORNEMEXMath.Abs(low_ls), DORNEMEXMath.Abs(high_ls));
			if (mm > 0.01f)
			{
				int cols = to - from;
				const float WID_OF_PLOT = 250;
				float graph_wid = Screen.width * 0.5f;
				float slot_spacing = graph_wid / cols;
				float ycenter = Screen.height - WID_OF_PLOT / 2;
				float xfirst = Screen.width * 0.5f, xstart = xfirst - graph_wid / 2;
				float xcur = xstart;
				GUI.color = Color.black;
				for (int i = 0; i < cols; i++)
				{
					float ls = m_list[from + i].v.y;
					float wid_of_bar = WID_OF_PLOT / 2 * DORNEMEXMath.Abs(ls / mm);
					float ypoint = ls > 0 ? ycenter : ycenter - wid_of_bar;
					var r = new Rect(xcur, ypoint, slot_spacing, wid_of_bar);
					GUI.DrawTexture(r, m_white_tex);
					xcur += slot_spacing;
				}
			}
		}
	}

	/// <summary>
	/// Selects which car's diagnostics are fetched and which focus check applies; set it before
	/// recording starts.
	/// </summary>
	public void Initialize(int car_idx)
	{
		m_car_index = car_idx;
	}

	/// <summary>
	/// Allocates all MAX_TICKS packets up front so recording never resizes the array. It also
	/// subscribes to the relayer's late-start and GUI events that drive registration and the panel.
	/// </summary>
	void Awake()
	{
		make_white_tex();
		m_list = new AIDebug.Diags[MAX_TICKS];
		m_gz = new DORNEMEXGizmos(transform.parent);
		DORNEMEX.Types.MonoLazySingleton<DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer>.Instance.e_OnLateStart += do_late_start;
		DORNEMEX.Types.MonoLazySingleton<DORNEMEX.TrackSupport.DORNEMEXRaceMessageRelayer>.Instance.e_OnGUI += do_onGUI;
	}

	public static bool ShouldAddAIDiagnostics()
	{
		return false;
	}

}
