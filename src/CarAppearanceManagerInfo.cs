using DORNEMEX;
using UnityEngine;

// Describes a given car appearance
[System.Serializable]
public class CarAppearanceManagerInfo {
	[SerializeField]
	private CarAppearanceId m_id;
	[SerializeField]
	private EventId m_event;
	[SerializeField]
	private bool m_unlocked;
	[SerializeField]
	private bool m_age_restricted;
	[SerializeField]
	private bool m_default;

	public CarAppearanceId id {
		get {
			return m_id;
		}
	}

	/// <summary>
	/// NONE_EVENT_ID is mapped to null so callers test for a missing event with a null check.
	/// </summary>
	public EventId eventId {
		get {
			if (m_event == EventId.NONE_EVENT_ID) {
				return null;
			}
			return m_event;
		}
	}

	public bool unlocked {
		get {
			return m_unlocked;
		}
	}

	public bool ageRestricted {
		get {
			return m_age_restricted;
		}
	}

	// Is this appearance the 'default' appearance for a given persona? Will also be mapped based on a persona id (persona id maps to an appearance list).
	// If no appearances in the list of personas have a 'default', will use the first entry for that list.
	public bool isDefault {
		get {
			return m_default;
		}
	}

	/// <summary>
	/// Only changes this in-memory instance; nothing here persists the unlock.
	/// </summary>
	public void Unlock() {
		m_unlocked = true;
	}
}
