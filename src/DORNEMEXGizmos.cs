/*
 * Draws debug cubes, spheres and lines using pooled GameObjects parented under a given transform.
 * Callers invoke NotifyFrameStart at the start of each frame; it hides everything drawn in the
 * previous frame and returns it to its pool. Each Draw call then reuses a free object or creates
 * one, sets it up and activates it. Objects are never destroyed, so each pool grows to the largest
 * number drawn in one frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

internal class DORNEMEXGizmos
{
	private Pool<GameObject> m_cube;
	private Pool<GameObject> m_sphere;
	private Pool<GameObject> m_line;
	private List<Pool<GameObject>> m_all;	

	public DORNEMEXGizmos(Transform parent)
	{
		// Primitives have their colliders disabled so the debug shapes take no part in physics or
		// raycasts.
		m_cube = new Pool<GameObject>( () => { return disable_collider( set_parent( parent, GameObject.CreatePrimitive(PrimitiveType.Cube) ) ); });
		m_sphere = new Pool<GameObject>( () => { return disable_collider( set_parent( parent, GameObject.CreatePrimitive(PrimitiveType.Sphere) ) ); });
		m_line = new Pool<GameObject>( () => { return set_parent( parent, make_line() ); });

		m_all = new List<Pool<GameObject>>();
		m_all.Add(m_cube);
		m_all.Add(m_sphere);
		m_all.Add(m_line);
	}

	static private GameObject disable_collider( GameObject o )
	{
		o.GetComponent<Collider>().enabled = false;
		return o;
	}

	static private GameObject set_parent( Transform parent, GameObject o )
	{
		o.transform.parent = parent;
		return o;
	}

	static private GameObject make_line()
	{
		GameObject o = new GameObject("line");
		o.AddComponent<LineRenderer>();

		return o;
	}

	//every frame we should mark all of our pool items as available
	public void NotifyFrameStart()
	{
		for(int a=0; a<m_all.Count; a++)
		{
			m_all[a].FreeAll( ( o ) => { o.SetActive( false ); } );
		}
	}

	public void DrawLine(Color c, Vector3 a, Vector3 b)
	{
		m_line.Alloc( ( o ) => 
		{
			LineRenderer r = o.GetComponent<LineRenderer>();
			r.startColor = r.endColor = c;
			r.SetPositions( new Vector3[2] { a, b } );
			r.startWidth = r.endWidth = 0.0254f;
			o.SetActive(true);
		} );
	}

	public void DrawSphere(Color c, Vector3 p, float rad)
	{
		m_sphere.Alloc( ( o ) => 
		{
			o.transform.position = p;
			// Using material gives each sphere its own material instance, so colouring one sphere
			// doesn't change the others.
			o.gameObject.GetComponent<Renderer>().material.color = c;
			// The sphere primitive has diameter 1, so a scale of rad gives a diameter of rad.
			o.transform.localScale = new Vector3(rad, rad, rad);
			o.SetActive(true);
		} );
	}

	public void DrawCube(Color c, Vector3 p, Vector3 rad, Quaternion rot)
	{
		m_cube.Alloc( ( o ) => 
		{
			o.transform.position = p;
			o.transform.localScale = rad;
			o.transform.rotation = rot;
			o.gameObject.GetComponent<Renderer>().material.color = c;
			o.SetActive(true);
		} );
	}

	class Pool<T> where T : class
	{
		List<T> m_free;
		List<T> m_allocated;
		Func<T> m_ctor;		

		public Pool(Func<T> ctor)
		{
			m_ctor = ctor;
			m_allocated = new List<T>();
			m_free = new List<T>();
		}

		/// <summary>
		/// Runs f on each allocated item, then moves every item to the free list.
		/// </summary>
		public void FreeAll( Action<T> f )
		{
			for(int a=0; a<m_allocated.Count; a++)
			{
				f(m_allocated[a]);
				m_free.Add( m_allocated[a] );
			}

			m_allocated.Clear();
		}

		public T Alloc( Action<T> f )
		{
			T o = null;

			if(m_free.Count>0)
			{
				// Takes items from the end of the free list so removal is cheap. A new item is
				// created only when none is free.
				o =  m_free[m_free.Count-1];
				m_free.RemoveAt(m_free.Count-1);
			}

			if(o==null)
			{
				o = m_ctor();
			}

			m_allocated.Add(o);
			f(o);
			return o;
		}
	}
}
