/*
 * Uploads each CarBlendDelta asset into a compute buffer and spawns the car prefab at the origin.
 * It hands every buffer to the prefab's CarBlender. On each physics step it pushes either the
 * Inspector weights or zeros to each damage level, depending on its toggle. OnDestroy releases the
 * buffers.
 */
using UnityEngine;

namespace DORNEMEX.CarManager {
    public class CarBlendTester : MonoBehaviour {
	[SerializeField]
	GameObject m_car_prefab;

	[SerializeField]
	CarBlendDelta[] m_blend_deltas;

	struct Buffer
	{
	    public ComputeBuffer cbuf;
	    public string buffer_name;
	    public string LOD;
	    public string delta_name;
	}

	Buffer[] m_buffers;

	CarBlender m_blender;

	/// <summary>
	/// Weights sent unchanged to each enabled damage level; 13 entries, the same length as
	/// m_empty_blends.
	/// </summary>
	[SerializeField]
	float[] m_blends = new float[13] { 0f,0f,0f, 0f,0f, 0f,0f, 0f,0f, 0f,0f, 0f,0f };
	[SerializeField]
	bool m_apply_light = true;
	[SerializeField]
	bool m_apply_medium = false;
	[SerializeField]
	bool m_apply_heavy = false;

	/// <summary>
	/// Sent to disabled levels, so clearing a toggle resets that level instead of leaving its last
	/// weights.
	/// </summary>
	float[] m_empty_blends = new float[13] { 0f,0f,0f, 0f,0f, 0f,0f, 0f,0f, 0f,0f, 0f,0f };

	void Start()
	{
	    m_buffers = new Buffer[m_blend_deltas.Length];
	    for( int i = 0; i < m_buffers.Length; ++i ){
		CarBlendDelta obj = m_blend_deltas[i];
		Buffer buf;

		buf = new Buffer();

		// The checks run in sequence, and a later match overwrites an earlier one: a name
		// containing both LOD0 and SHADOW ends up as SHADOW. A name that matches nothing leaves
		// LOD or buffer_name null.
		if (obj.name.Contains("LOD0")) {
		    buf.LOD = "LOD0";
		}
		if (obj.name.Contains("LOD1")) {
		    buf.LOD = "LOD1";
		}
		if (obj.name.Contains("LOD2")) {
		    buf.LOD = "LOD2";
		}
		if (obj.name.Contains("SHADOW")) {
		    buf.LOD = "SHADOW";
		}
		if( obj.name.Contains( "LIGHT"  ) ){
		    buf.buffer_name = "_LightBuffer";
		}
		if( obj.name.Contains( "MEDIUM" ) ){
		    buf.buffer_name = "_MediumBuffer";
		}
		if( obj.name.Contains( "HEAVY"  ) ){
		    buf.buffer_name = "_HeavyBuffer";
		}
		buf.delta_name = obj.name;
		// The element count equals the number of deltas, and the 20-byte stride must match the
		// size of one DeltaData element for SetData to copy them correctly.
		buf.cbuf = new ComputeBuffer(obj.deltas.Length, 20 /*sizeof stride*/, ComputeBufferType.Default);
		buf.cbuf.SetData(obj.deltas);
		m_buffers[i] = buf;
	    }

	    GameObject go = GameObject.Instantiate(m_car_prefab) as GameObject;
	    go.transform.position = Vector3.zero;
	    m_blender = go.GetComponent<CarBlender>();
	    
	    // Runs after instantiation, because SetBuffer needs the spawned CarBlender.
	    for( int i = 0; i < m_buffers.Length; ++i ) {
		Buffer buf = m_buffers[i];
		m_blender.SetBuffer(buf.LOD, buf.buffer_name, buf.cbuf, buf.delta_name);
	    }
	}

	
	/// <summary>
	/// Sets all three levels on every step, so toggles and weights edited at runtime take effect on
	/// the next physics update.
	/// </summary>
	void FixedUpdate()
	{
	    if( m_apply_light ){
		m_blender.OverrideBlends(CarDamageLevel.LIGHT, m_blends);
	    } else {
		m_blender.OverrideBlends(CarDamageLevel.LIGHT, m_empty_blends);
	    }
	    if( m_apply_medium ){
		m_blender.OverrideBlends(CarDamageLevel.MEDIUM, m_blends);
	    } else {
		m_blender.OverrideBlends(CarDamageLevel.MEDIUM, m_empty_blends);
	    }
	    if( m_apply_heavy ){
		m_blender.OverrideBlends(CarDamageLevel.HEAVY, m_blends);
	    } else {
		m_blender.OverrideBlends(CarDamageLevel.HEAVY, m_empty_blends);
	    }
	}

	void OnDestroy()
	{
	    // Compute buffers hold GPU memory that is not reclaimed by garbage collection, so each one
	    // is released explicitly.
	    foreach( Buffer buf in m_buffers )
		buf.cbuf.Release();
	}
    }
}
