/*
 * Holds the snap transforms that an animation prefab exposes, assigned in the Inspector. There is
 * one for the display car and eight for the old and new tires at each wheel, looked up by type and
 * location.
 */
using UnityEngine;

public class PitAnimSnapProvider : MonoBehaviour {
	[SerializeField] Transform m_car_snap = null;

	[SerializeField] Transform m_old_tire_front_left = null;
	[SerializeField] Transform m_old_tire_front_right = null;
	[SerializeField] Transform m_old_tire_back_left = null;
	[SerializeField] Transform m_old_tire_back_right = null;

	[SerializeField] Transform m_new_tire_front_left = null;
	[SerializeField] Transform m_new_tire_front_right = null;
	[SerializeField] Transform m_new_tire_back_left = null;
	[SerializeField] Transform m_new_tire_back_right = null;

	/// <summary>
	/// attach_tires casts idx % 4 to these values, so the display car's m_tires entries 0 to 3 land
	/// at these locations in this order.
	/// </summary>
	public enum TireLocation : int {
		BACK_LEFT = 0,
		BACK_RIGHT = 1,
		FRONT_LEFT = 2,
		FRONT_RIGHT = 3
	}

	public enum TireSnapType : int {
		OLD = 0,
		NEW = 1
	}
	
	public Transform GetCarSnap() { return m_car_snap; }

	/// <summary>
	/// Returns null for an unassigned snap or an unlisted location; attach_tires skips those tires.
	/// </summary>
	public Transform GetTireSnap( TireSnapType type, TireLocation tire ) {
		Transform xfrm = null;
		switch ( tire ) {
			case TireLocation.BACK_LEFT: xfrm = type == TireSnapType.OLD ? m_old_tire_back_left : m_new_tire_back_left; break;
			case TireLocation.BACK_RIGHT: xfrm = type == TireSnapType.OLD ? m_old_tire_back_right : m_new_tire_back_right; break;
			case TireLocation.FRONT_LEFT: xfrm = type == TireSnapType.OLD ? m_old_tire_front_left : m_new_tire_front_left; break;
			case TireLocation.FRONT_RIGHT: xfrm = type == TireSnapType.OLD ? m_old_tire_front_right : m_new_tire_front_right; break;
		}

		return xfrm;
	}
}
