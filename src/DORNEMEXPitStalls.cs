using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

// data management + protocol for where things are, before, during, and after a game

public class DORNEMEXPitStalls : MonoBehaviour {
	/// <summary>
	/// Pace car order is far above any index-based order, so ascending sort puts the pace car last.
	/// </summary>
	public const int PACECAR_SENTINEL = 1000000;
	/// <summary>
	/// Unset order is 0, which collides with the first assigned order until SanitizeOrder or
	/// AddPitStall sets it.
	/// </summary>
	public const int UNKNOWN_SENTINEL = 0;

	[System.Serializable]
	public class PitStall {
		public Vector3 position;
		public Vector3 forward;
		public int preference_order;
		public GameObject pitwall_banner;

		public PitStall() {
			preference_order = UNKNOWN_SENTINEL;
		}

		public bool IsPaceCar() {
			return preference_order == DORNEMEXPitStalls.PACECAR_SENTINEL;
		}

		public void ClearPaceCar(int new_pref_order) {
			preference_order = new_pref_order;
		}

		public void SetPaceCar() {
			preference_order = DORNEMEXPitStalls.PACECAR_SENTINEL;
		}

		public GameObject GetPitWallBanner() {
			return pitwall_banner;
		}

		public void SetPitWallBanner(GameObject g) {
			pitwall_banner = g;
		}

		public void XFormToLocal(Transform t) {
			position = t.InverseTransformPoint(position);
			forward = t.InverseTransformVector(forward);
		}

		public void XFormToWorld(Transform t) {
			position = t.TransformPoint(position);
			forward = t.TransformVector(forward);
		}

		public DORNEMEXPitStalls.PitStall Clone() {
			// if pw_o assignment is a performance concern, we can do it directly,
			// since it is just an integer in a class.
			return new PitStall() {
				position = position,
				forward = forward,
				preference_order = preference_order,
				pitwall_banner = pitwall_banner,
			};
		}
	}

	[SerializeField]
	private List<PitStall> m_l;

	/// <summary>
	/// Subtraction cannot overflow here as long as orders stay between 0 and PACECAR_SENTINEL.
	/// </summary>
	public static int sort_pitstalls_ascending_by_preference(PitStall a, PitStall b) {
		return a.preference_order - b.preference_order;
	}

	private void maybe_create_list() {
		if (m_l == null) {
			// Null check is needed because Unity may deserialize the list as null before Awake or
			// editor use.
			m_l = new List<PitStall>(43);
		}
	}

	/// <summary>
	/// Returns one past the highest non-pace-car order, e.g. orders {0, 3, PACECAR} give 4; gaps
	/// are never reused. Empty list gives 0.
	/// </summary>
	private int find_available_preference_order() {
		int next_available = 0;
		for (int i = 0; i < m_l.Count; i++) {
			if (m_l[i].IsPaceCar()) continue;
			if (m_l[i].preference_order >= next_available) {
				next_available = m_l[i].preference_order + 1;
			}
		}
		return next_available;
	}

	/// <summary>
	/// True only when two stalls share an order; gaps are not treated as bogus.
	/// </summary>
	private bool are_preference_orders_bogus() {
		for (int i = 0; i < m_l.Count; i++) {
			int icp = m_l[i].preference_order;
			for (int j = i + 1; j < m_l.Count; j++) {
				int jcp = m_l[j].preference_order;
				if (icp == jcp) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Returns -1 if no stall has a larger order.
	/// </summary>
	private int get_idx_for_lowest_preference_greater_than(int v) {
		int lowest_diff_v = int.MaxValue;
		int lowest_diff_idx = -1;
		for (int i = 0; i < m_l.Count; i++) {
			if ((m_l[i].preference_order < lowest_diff_v) && (m_l[i].preference_order > v)) {
				lowest_diff_v = m_l[i].preference_order;
				lowest_diff_idx = i;
			}
		}
		return lowest_diff_idx;
	}

	/// <summary>
	/// Returns -1 if no stall has a smaller order.
	/// </summary>
	private int get_idx_for_highest_preference_less_than(int v) {
		int highest_diff_v = int.MinValue;
		int highest_diff_idx = -1;
		for (int i = 0; i < m_l.Count; i++) {
			if ((m_l[i].preference_order > highest_diff_v) && (m_l[i].preference_order < v)) {
				highest_diff_v = m_l[i].preference_order;
				highest_diff_idx = i;
			}
		}
		return highest_diff_idx;
	}

	// the pre-increment value of idx can't point to the pace car (we can't know
	// before hand if the incremement/decrement will pass the pace car, hence this
	// precondition).
	private int get_pref_adjust_slot(int dir, int idx) {
		DORNEMEXDebug.Assert((dir == -1) || (dir == 1));
		int top_v = m_l[idx].preference_order;
		int idx_to_swap_with = (dir < 0)
			? get_idx_for_highest_preference_less_than(top_v)
			: get_idx_for_lowest_preference_greater_than(top_v);
		// the pace car holds the highest order, and there should be nothing beyond
		// the pace car in terms of sorted values, so do this.
		if (idx_to_swap_with != -1 && m_l[idx_to_swap_with].IsPaceCar()) {
			idx_to_swap_with = -1;
		}
		return idx_to_swap_with;
	}

	private static void swap<T>(ref T a, ref T b) {
		T tmp = a;
		a = b;
		b = tmp;
	}

	private List<PitStall> make_cloned_worldspace_pitstall_list() {
		List<PitStall> l = new List<PitStall>(m_l.Count);
		for (int i = 0; i < m_l.Count; i++) {
			PitStall cl = m_l[i].Clone();
			cl.XFormToWorld(transform);
			l.Add(cl);
		}
		return l;
	}

	private void Awake() {
		maybe_create_list();
	}

	public void StartEditing() {
		maybe_create_list();
	}

	public void SanitizeOrder() {
		if (!are_preference_orders_bogus()) {
			return;
		}
		// non pace cars get their index as order. tosca assumes *some* sort of order
		for (int i = 0; i < m_l.Count; i++) {
			if (m_l[i].IsPaceCar()) continue;
			m_l[i].preference_order = i;
		}
	}

	// sorted by value of preference order increasing, i.e. index 0 is the most
	// preferred, and index n-1 is the least preferred. index n-1 will be the pace
	// car, since it's order is the highest possible, if there is one.
	public ReadOnlyCollection<PitStall> GetSortedPitStallList() {
		// Callers get world-space copies, so edits to returned stalls never touch stored
		// local-space data.
		List<PitStall> l = make_cloned_worldspace_pitstall_list();
		l.Sort(sort_pitstalls_ascending_by_preference);
		return l.AsReadOnly();
	}

	// the ordering of this list isn't defined. it may be anything.
	public ReadOnlyCollection<PitStall> GetPitStallList() {
		return make_cloned_worldspace_pitstall_list().AsReadOnly();
	}

	public PitStall GetPaceCarStall() {
		for (int i = 0; i < m_l.Count; i++) {
			if (m_l[i].IsPaceCar()) {
				PitStall c = m_l[i].Clone();
				c.XFormToWorld(transform);
				return c;
			}
		}
		return null;
	}

	/// <summary>
	/// Copies only position and forward; order and banner of the stored stall stay unchanged.
	/// </summary>
	public void UpdatePitStallLocation(PitStall ps, int idx) {
		PitStall c = ps.Clone();
		c.XFormToLocal(transform);
		m_l[idx].position = c.position;
		m_l[idx].forward = c.forward;
	}

	public void SetPitWallBanner(int idx, GameObject g) {
		// should only do this at setup (StartEditing), so this.
		m_l[idx].pitwall_banner = g;
	}

	public bool CanAdjustPreference(int dir, int idx) {
		DORNEMEXDebug.Assert((dir == -1) || (dir == 1));
		return get_pref_adjust_slot(dir, idx) != -1;
	}

	public void AdjustPreference(int dir, int idx) {
		DORNEMEXDebug.Assert((dir == -1) || (dir == 1));
		int idx_to_swap_with = get_pref_adjust_slot(dir, idx);
		if (idx_to_swap_with != -1) {
			// Swapping orders rather than list entries leaves list indices stable for callers
			// holding idx.
			swap(ref m_l[idx].preference_order, ref m_l[idx_to_swap_with].preference_order);
		}
	}

	public void AddPitStall(PitStall ps) {
		PitStall c = ps.Clone();
		// Stored positions are local to this object, so moving it moves all stalls.
		c.XFormToLocal(transform);
		c.preference_order = find_available_preference_order();
		m_l.Add(c);
	}

	public void RemovePitStall(int idx) {
		m_l.RemoveAt(idx);
	}

	public void SetPaceCar(int idx) {
		// since there can be only one pace car, render all previous pace cars normal.
		for (int i = 0; i < m_l.Count; i++) {
			if (m_l[i].IsPaceCar()) {
				// Previous pace car gets a fresh order past every existing non-pace-car order.
				m_l[i].ClearPaceCar(find_available_preference_order());
			}
		}
		m_l[idx].SetPaceCar();
	}

	// to give order (placement ranking) to stalls, we increase the idx.
	// we use the order idx.
	public void SortStalls() {
		// After this, list indices match preference rank, with the pace car last.
		m_l.Sort(sort_pitstalls_ascending_by_preference);
	}


}
