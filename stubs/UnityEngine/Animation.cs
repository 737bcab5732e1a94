// Stands in for the Unity engine's animation: Animator, AnimationClip (plain holders of parameters).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public struct AnimatorStateInfo
	{
		internal int m_name;
		internal float m_time;
		public int shortNameHash => m_name;
		public float normalizedTime => m_time;
		/// <summary>
		/// Always false in this stub, whereas Unity compares the current state's tag.
		/// </summary>
		public bool IsTag(string tag) => false;
		public bool IsName(string name) => Animator.StringToHash(name) == m_name || Animator.StringToHash(name.Substring(name.LastIndexOf('.') + 1)) == m_name;
	}
	public struct AnimatorClipInfo { }
	public class AnimationCurve { }

	// Holds parameters and the state last played; with no clips loaded, a state lasts one second.
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> m_params = new Dictionary<int, object>();
		int m_state; float m_stateStart;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public static int StringToHash(string name)
		{
			unchecked { int h = (int)2166136261; foreach (char c in name ?? "") h = (h ^ c) * 16777619; return h; }
		}
		T Get<T>(int id) => m_params.TryGetValue(id, out object v) && v is T t ? t : default;
		/// <summary>
		/// Stores the value at once and ignores dampTime and deltaTime, whereas Unity eases the
		/// parameter toward the value.
		/// </summary>
		public void SetFloat(string name, float value, float dampTime, float deltaTime) => m_params[StringToHash(name)] = value;
		public void SetBool(string name, bool value) => m_params[StringToHash(name)] = value;
		public void SetBool(int id, bool value) => m_params[id] = value;
		public bool GetBool(string name) => Get<bool>(StringToHash(name));
		public void SetTrigger(string name) => m_params[StringToHash(name)] = true;
		public void SetTrigger(int id) => m_params[id] = true;
		public void Play(string stateName) => Play(StringToHash(stateName), -1, 0f);
		public void Play(string stateName, int layer) => Play(StringToHash(stateName), layer, 0f);
		public void Play(string stateName, int layer, float normalizedTime) => Play(StringToHash(stateName), layer, normalizedTime);
		public void Play(int stateNameHash) => Play(stateNameHash, -1, 0f);
		public void Play(int stateNameHash, int layer, float normalizedTime) { m_state = stateNameHash; m_stateStart = Time.time - normalizedTime; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_name = m_state, m_time = (Time.time - m_stateStart) * speed };
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
		/// <summary>
		/// Always false in this stub, unlike Unity, which reports an active transition.
		/// </summary>
		public bool IsInTransition(int layerIndex) => false;
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which steps the animator by deltaTime.
		/// </summary>
		public void Update(float deltaTime) { }
		public void StartPlayback() { }
		public void StopPlayback() { }
		public void SetTime(double time) { m_stateStart = Time.time - (float)time; }
		public Vector3 deltaPosition => Vector3.zero;
		public Quaternion rootRotation { get => transform.rotation; set => transform.rotation = value; }
	}
}
