using DORNEMEX;

/// <summary>
/// Identifies a race participant by an integer value. Negative values are reserved: -1 means
/// invalid, and -2 and -3 are the quick-race players.
/// </summary>
public class ParticipantId
{
	public static ParticipantId INVALID_ID = new ParticipantId(-1);
	public static ParticipantId[] QUICKRACE_PLAYER_ID = new ParticipantId[2] { new ParticipantId(-2), new ParticipantId(-3) };

	public int m_val;

	public ParticipantId(){}

	public ParticipantId(int val) {
		m_val = val;
	}

	/// <summary>
	/// Subtracts the two values, so the sign gives the order. Values far apart can overflow the
	/// int.
	/// </summary>
	public int Compare(ParticipantId p_id) {
		return m_val-p_id.m_val;
	}

	/// <summary>
	/// Compares by value. A ParticipantId is mutable, so changing m_val after the object is used as
	/// a hash key breaks lookups.
	/// </summary>
	public override bool Equals(object obj)
	{
		// If parameter cannot be cast to ParticipantId return false.
		ParticipantId p = obj as ParticipantId;
		if ((object)p == null)
		{
			return false;
		}

		// Return true if the fields match:
		return m_val == p.m_val;
	}
	
	public override int GetHashCode()
	{
		return m_val.GetHashCode();
	}

	/// <summary>
	/// Two nulls compare equal, and a null never equals a non-null.
	/// </summary>
	public static bool operator ==(ParticipantId left, ParticipantId right)
	{
		if (object.ReferenceEquals(left, right))
		{
			return true;
		}
		
		// Otherwise, fall back to field equality:
		return ((object)left != null && (object)right != null && left.m_val == right.m_val);
	}
	
	public static bool operator !=(ParticipantId left, ParticipantId right)
	{
		// Just negate:
		return !(left == right);
	}
}
