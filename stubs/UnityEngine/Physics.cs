// Stands in for the Unity engine's physics, particles and navigation: Rigidbody, colliders, Physics queries, ParticleSystem, NavMeshAgent (plain holders; the game's own physics library drives the cars).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool detectCollisions { get; set; } = true;
		public Vector3 centerOfMass { get; set; }
		public Vector3 inertiaTensor { get; set; } = Vector3.one;
		public float maxDepenetrationVelocity { get; set; } = 1E+32f;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		/// <summary>
		/// Bodies never sleep here.
		/// </summary>
		public bool IsSleeping() => false;
		/// <summary>
		/// Changes velocity at once, where Unity accumulates forces and applies them in the next
		/// physics step.
		/// </summary>
		void Push(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		/// <summary>
		/// The application point is ignored, so no torque results, unlike Unity.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) => Push(force, ForceMode.Force);
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) => Push(force, mode);
		/// <summary>
		/// Torque is not divided by the inertia tensor as in Unity.
		/// </summary>
		public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque * Time.fixedDeltaTime; }
		/// <summary>
		/// Measured about the transform position rather than the centre of mass that Unity uses.
		/// </summary>
		public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity + Vector3.Cross(angularVelocity, worldPoint - transform.position);
	}
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public PhysicMaterial material { get; set; }
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
	}
	public class BoxCollider : Collider { }
	public class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
	public class CapsuleCollider : Collider { }
	public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } }

	public class PhysicMaterial : Object
	{
		public PhysicMaterial(string name) { this.name = name; }
		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
		public PhysicMaterialCombine frictionCombine { get; set; }
	}
	public enum PhysicMaterialCombine { Maximum = 3 }

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}
	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody => collider?.attachedRigidbody;
		public GameObject gameObject => collider?.gameObject;
		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
		public Vector3 relativeVelocity { get; internal set; }
		public Vector3 impulse { get; internal set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider collider { get; internal set; }
	}

	// No physics scene is built here: queries hit nothing.
	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
	}

	public sealed class ParticleSystem : Component
	{
		readonly List<Particle> m_particles = new List<Particle>();
		public MainModule main => new MainModule(this);
		internal int m_max = 1000;
		public float startLifetime { get; set; } = 5f;
		public void Play() => Play(true);
		/// <summary>
		/// Playing, pausing and stopping do nothing here; in Unity they control emission.
		/// </summary>
		public void Play(bool withChildren) { }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { }
		public void Clear() => Clear(true);
		public void Clear(bool withChildren) => m_particles.Clear();
		/// <summary>
		/// Only the lifetime is kept: the position, velocity, colour and size in the parameters are
		/// dropped, unlike Unity.
		/// </summary>
		public void Emit(EmitParams p, int count)
		{
			float life = p.m_hasLife ? p.startLifetime : startLifetime;
			for (int i = 0; i < count && m_particles.Count < m_max; i++)
				m_particles.Add(new Particle { startLifetime = life, remainingLifetime = life });
		}
		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, m_particles.Count);
			m_particles.CopyTo(0, particles, 0, n);
			return n;
		}
		public void SetParticles(Particle[] particles, int size)
		{
			m_particles.Clear();
			for (int i = 0; i < size && i < particles.Length; i++) if (particles[i].remainingLifetime > 0f) m_particles.Add(particles[i]);
		}

		public struct Particle
		{
			public float startLifetime { get; set; }
			public float remainingLifetime { get; set; }
		}
		public struct EmitParams
		{
			internal bool m_hasLife;
			float m_life;
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public Color32 startColor { get; set; }
			public float startSize { get; set; }
			public float startLifetime { get => m_life; set { m_life = value; m_hasLife = true; } }
		}
		public struct MainModule
		{
			readonly ParticleSystem m_ps;
			internal MainModule(ParticleSystem ps) { m_ps = ps; }
			public int maxParticles { get => m_ps.m_max; set => m_ps.m_max = value; }
		}
	}
}

namespace UnityEngine.AI
{
	// Walks straight at its destination at its speed each frame it is asked (no navigation mesh here).
	public sealed class NavMeshAgent : Behaviour
	{
		Vector3 m_dest;
		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public bool updateRotation { get; set; } = true;
		public Vector3 destination { get => m_dest; set => m_dest = value; }
		public float remainingDistance => Vector3.Distance(transform.position, m_dest);
		public Vector3 desiredVelocity => remainingDistance > stoppingDistance ? (m_dest - transform.position).normalized * speed : Vector3.zero;
		public Vector3 velocity { get; set; }
	}
}
