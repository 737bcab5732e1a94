/*
 * Sets per-renderer shader values through a MaterialPropertyBlock, so each instance can vary
 * speed, scale and start frame without changing the shared material. Awake creates the block and
 * finds the MeshRenderer, so it must run before SetScale or SetSpeed. ExecuteInEditMode makes this
 * run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GPUAnimInstance : MonoBehaviour
{
	[HideInInspector]
	public float DefaultSpeed = 1f;

	[HideInInspector]
	public bool RandomStartFrame = false;

	MeshRenderer m_mr;
	MaterialPropertyBlock m_pb;

	public void SetScale(float s)
	{
		s = Mathf.Clamp01(s);
		m_pb.SetFloat("_ScaleKnob", s);
		m_mr.SetPropertyBlock(m_pb);
	}
	public void SetSpeed(float s)
	{
		// Clamped to between 0 and DefaultSpeed, so an instance can be slowed or stopped but never
		// run faster than its default.
		s = Mathf.Clamp(s, 0, DefaultSpeed);
		m_pb.SetFloat("_SpeedFactor", s);
		m_mr.SetPropertyBlock(m_pb);
	}

	void Awake()
	{
		m_pb = new MaterialPropertyBlock();
		m_mr = GetComponent<MeshRenderer>();
		m_pb.SetFloat("_SpeedFactor", DefaultSpeed);
		if (RandomStartFrame)
		{
			// When requested, the start frame is a random value between 0 and the x component of
			// the material's _AnimTexRes vector.
			var res = m_mr.sharedMaterial.GetVector("_AnimTexRes");
			var sf = UnityEngine.Random.Range(0f, res.x);
			m_pb.SetFloat("_StartFrame", sf);
		}		
		m_mr.SetPropertyBlock(m_pb);
	}
}
