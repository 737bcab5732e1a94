/*
 * Read-only asset holding one serialized id of the given id type, returned through id.
 */
using UnityEngine;

[System.Serializable]
public class BaseIdAsset<TVal, TId> : ReadOnlyScriptableObject
		where TVal : System.IEquatable<TVal>
		where TId : BaseIdType<TVal, TId> {
	[SerializeField]
	private TId m_id;

	public TId id {
		get {
			return m_id;
		}
	}
}
