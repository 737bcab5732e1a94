/*
 * Keeps a lon range (on and off values) plus a set of optional tuning floats, edited in the
 * Inspector, and turns them into a flat snapshot with GetBGAIExceptionObject. Each optional float
 * carries its own validity flag. When the snapshot is built, any unset value becomes the -1000
 * sentinel, while the two lon values are copied as they are. Awake and StartEditing both run
 * maybe_init, so the optional data exists before the snapshot dereferences m_exc.
 */
using UnityEngine;
using System;

public class AIException : MonoBehaviour {
    [SerializeField]
    float m_on_lon;
    [SerializeField]
    float m_off_lon;
    [SerializeField]
    SerializableException m_exc;

    private const float SENTINEL_DEFAULT_EXCEPTION_VALUE = -1000f;

    public AIException()
	: base()
    {
	
    }

    /// <summary>
    /// Only acts when m_exc is missing, and then also zeroes both lon values; an existing m_exc
    /// leaves every value untouched, so repeated calls are harmless.
    /// </summary>
    private void maybe_init() {
	// all our values are serialized specifically to be valid, so we initialize to 0.0 for all floats if it's null.
	if( m_exc == null ) {
	    m_exc = new SerializableException();
	    m_on_lon = m_off_lon = 0f;
	}
    }

    public void SetActivationLon(float f) {
	m_on_lon = f;
    }
    public float GetActivationLon() {
	return m_on_lon;
    }
    public void SetDeactivationLon(float f) {
	m_off_lon = f;
    }
    public float GetDeactivationLon() {
	return m_off_lon;
    }


    public SerializableException GetExceptionData() {
	return m_exc;
    }

    private void Awake() {
	maybe_init();
    }

    public void StartEditing() {
	maybe_init();
    }

    [Serializable]
    public class OptionalFloatValue {
	[SerializeField]
	bool valid;
	[SerializeField]
	float f;

	public OptionalFloatValue()
	    : base()
	{}

	public bool IsValid() {
	    return valid;
	}

	public float GetValue() {
	    DORNEMEXDebug.Assert(valid);
	    return f;
	}

	public void SetValue(float f) {
	    this.f = f;
	    valid = true;
	}

	/// <summary>
	/// Only clears the flag; the stored float remains until the next SetValue overwrites it.
	/// </summary>
	public void UnsetValue() {
	    valid = false;
	}
    }

    [Serializable]
    public class SerializableException {
	[SerializeField] public OptionalFloatValue on_t;
	[SerializeField] public OptionalFloatValue moveout;
	[SerializeField] public OptionalFloatValue passout;
	[SerializeField] public OptionalFloatValue width;
	[SerializeField] public OptionalFloatValue push_sensitivity;
	[SerializeField] public OptionalFloatValue rightwall;
	[SerializeField] public OptionalFloatValue lookahead_f;
	[SerializeField] public OptionalFloatValue checks;
	[SerializeField] public OptionalFloatValue leftwall;
	/// <summary>
	/// Every field starts as an unset OptionalFloatValue rather than null, so get_field can read
	/// them straight away.
	/// </summary>
	public SerializableException()
	    : base()
	{
	    on_t = new OptionalFloatValue();
	    moveout = new OptionalFloatValue();
	    passout = new OptionalFloatValue();
	    width = new OptionalFloatValue();
	    push_sensitivity = new OptionalFloatValue();
	    rightwall = new OptionalFloatValue();
	    lookahead_f = new OptionalFloatValue();
	    checks = new OptionalFloatValue();
	    leftwall = new OptionalFloatValue();
	}
    }
    
    private class BGAIExceptionObject {
	public float on_lon;
	public float off_lon;
	public float on_t;
	public float moveout;
	public float passout;
	public float width;
	public float push_sensitivity;
	public float rightwall;
	public float lookahead_f;
	public float checks;
	public float leftwall;
    }

    /// <summary>
    /// Unset maps to -1000, set passes through: an unset width yields -1000, a width set to 2.5
    /// yields 2.5; a value deliberately set to -1000 looks the same as unset.
    /// </summary>
    static float get_field(OptionalFloatValue f) {
	return f.IsValid() ? f.GetValue() : SENTINEL_DEFAULT_EXCEPTION_VALUE;
    }

    /// <summary>
    /// Returned as object because BGAIExceptionObject is private, so callers get the fields without
    /// naming the type.
    /// </summary>
    public object GetBGAIExceptionObject() {
	return new BGAIExceptionObject() {
	    on_lon = m_on_lon, off_lon = m_off_lon,
		on_t = get_field(m_exc.on_t),
		moveout = get_field(m_exc.moveout),
		passout = get_field(m_exc.passout),
		width = get_field(m_exc.width),
		push_sensitivity = get_field(m_exc.push_sensitivity),
		rightwall = get_field(m_exc.rightwall),
		leftwall = get_field(m_exc.leftwall),
		lookahead_f = get_field(m_exc.lookahead_f),
		checks = get_field(m_exc.checks),
	};
    }
}
