using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Base for strongly typed ids wrapping a value TVal; two ids are equal when their wrapped values
/// are equal, and a null id never equals anything except through the == operator.
/// </summary>
[System.Serializable]
public abstract class BaseIdType<TVal, TId> : System.IEquatable<TId>
		where TVal : System.IEquatable<TVal>
		where TId : BaseIdType<TVal, TId> {
	[SerializeField]
	private TVal m_val;

	/// <summary>
	/// Holds a copy of the value only between OnSerializing and OnSerialized, and between
	/// deserialization and OnDeserialized; outside those windows it is reset to default.
	/// </summary>
	[HideInInspector]
	public TVal __m_temp_serialize_val;

	protected BaseIdType(TVal val) {
		m_val = val;
	}

	/// <summary>
	/// Leaves m_val at default(TVal), so ids built this way are null-valued for reference types
	/// until deserialized.
	/// </summary>
	protected BaseIdType() {
		// do nothing - for serialization
	}

	/// <summary>
	/// Reference equality covers both values being the same object and both being null, so two
	/// null-valued ids compare equal here.
	/// </summary>
	private bool eq(TId other) { // strongly typed for performance
		// First, make sure neither object even has an id
		if (object.ReferenceEquals(m_val, other.m_val)) { // should be fast
			return true;
		}
		if (m_val == null || other.m_val == null) {
			return false;
		}
		return m_val.Equals(other.m_val);
	}

	/// <summary>
	/// Anything that is not a TId, including another id type with the same TVal, is never equal.
	/// </summary>
	private bool eq(System.Object obj) {
		// If parameter is an object of this generic type
		if (obj is TId) {
			// First, make sure neither object even has an id
			if (object.ReferenceEquals(m_val, ((TId)obj).m_val)) { // should be fast
				return true;
			}
			if (m_val == null || ((TId)obj).m_val == null) {
				return false;
			}
			// Call the strongly typed eq
			return eq((TId)obj);
		}
		// Not a match, we are done here
		return false;
	}

	// the following are all aliases of eq(TId)
	public bool Equals(TId other) {
		if (other == null) { // treat null id's as unequal
			return false;
		}
		return eq(other);
	}
	public override bool Equals(System.Object obj) {
		// Treat null as unequal
		if (obj == null) {
			return false;
		}
		return eq(obj);
	}
	/// <summary>
	/// Null-valued ids all hash to 0, consistent with them comparing equal in eq.
	/// </summary>
	public override int GetHashCode() {
		if (m_val == null) {
			return 0;
		}
		return m_val.GetHashCode();
	}
	/// <summary>
	/// Throws if the wrapped value is null, as it is after the parameterless constructor.
	/// </summary>
	public override string ToString() {
		return m_val.ToString();
	}
	/// <summary>
	/// Both operands null gives true; exactly one null gives false, so comparing against null works
	/// without a NullReferenceException.
	/// </summary>
	public static bool operator ==(BaseIdType<TVal, TId> left, BaseIdType<TVal, TId> right) {
		// In this case, we DO have to check to see if the pointers are the same, because C# supports null objects
		if (object.ReferenceEquals(left, right)) {
			return true;
		}
		if ((object)left == null || (object)right == null) {
			return false;
		}
		return left.eq(right);
	}
	public static bool operator !=(BaseIdType<TVal, TId> left, BaseIdType<TVal, TId> right) {
		return !(left == right);
	}

	/// <summary>
	/// Copies the value into the public temp field so it is written out, then clears it again once
	/// serialization finishes.
	/// </summary>
	[OnSerializing]
	public void __on_serializing(StreamingContext context) {
		__m_temp_serialize_val = m_val;
	}

	[OnSerialized]
	public void __on_serialized(StreamingContext context) {
		__m_temp_serialize_val = default(TVal);
	}

	/// <summary>
	/// Restores m_val from the temp field, so this id round-trips only through serializers that
	/// honour these callbacks.
	/// </summary>
	[OnDeserialized]
	public void __on_deserialized(StreamingContext context) {
		m_val = __m_temp_serialize_val;
		__m_temp_serialize_val = default(TVal);
	}
}
