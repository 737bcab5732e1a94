/*
 * Component on the race-day sounds prefab, which the warehouse instantiates and fetches through
 * GetComponent; it exposes audio clips assigned in the inspector through one getter each.
 */
using UnityEngine;

public class DORNEMEXRaceDaySounds : MonoBehaviour {
	private static DORNEMEXPhysicsPrefabWarehouse g_global;

	/// <summary>
	/// The fields are private with SerializeField, so Unity serializes them and shows them in the
	/// inspector while other code can only read them through the getters.
	/// </summary>
	[SerializeField]
	private AudioClip m_idle_clip;
	[SerializeField]
	private AudioClip m_eng10;
	[SerializeField]
	private AudioClip m_eng12;
	[SerializeField]
	private AudioClip m_engine_start;
	[SerializeField]
	private AudioClip m_shift;
	[SerializeField]
	private AudioClip m_crash1;
	[SerializeField]
	private AudioClip m_crash2;
	[SerializeField]
	private AudioClip m_crash3;
	[SerializeField]
	private AudioClip m_crash4;
	[SerializeField]
	private AudioClip m_squeal_clip;

	public AudioClip GetIdleClip() { return m_idle_clip; }
	public AudioClip GetEng10Clip() { return m_eng10; }
	public AudioClip GetEng12Clip() { return m_eng12; }
	public AudioClip GetEngineStartClip() { return m_engine_start; }
	public AudioClip GetShiftClip() { return m_shift; }
	public AudioClip GetCrash1Clip() { return m_crash1; }
	public AudioClip GetCrash2Clip() { return m_crash2; }
	public AudioClip GetCrash3Clip() { return m_crash3; }
	public AudioClip GetCrash4Clip() { return m_crash4; }
	public AudioClip GetSquealClip() { return m_squeal_clip; }
}
