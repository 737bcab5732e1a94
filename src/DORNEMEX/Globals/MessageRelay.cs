using System;
using DORNEMEX.Debug;
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX.Globals
{
	/// <summary>
	/// Persistent singleton that forwards Unity lifecycle callbacks as C# events, so plain classes
	/// can run per-frame code without being components.
	/// </summary>
	public class MessageRelay : MonoPersistentSingleton<MessageRelay> {

		public event Action e_OnTrueApplicationQuit;
		public event Action e_OnDestroy;
		public event Action e_OnApplicationQuit;
		public event Action e_OnCleanExit;
		public event Action e_OnSuspend;
		public event Action e_OnUpdate;
		public event Action e_OnFixedUpdate;
		public event Action e_OnLateUpdate;
		public event Action<bool> e_OnApplicationFocus;
		
		/// <summary>
		/// Events are dropped silently while AppManager is not inited, including before start-up
		/// finishes.
		/// </summary>
		private static void raise_event<T>( Action<T> a, T p )
		{
			// Don't raise any events after the app context is destroyed.
			if ( !AppManager.IsInited() )
			{
				return;
			}
			
			// It's possible we're in the middle of destroying it
			// so use a non-destructive reference here.
			Action<T> act = a;
			if( act != null)
				act( p );
		}

		private static void raise_event( Action a )
		{
			// Don't raise any events after the app context is destroyed.
			if ( !AppManager.IsInited() )
			{
				return;
			}
			
			// It's possible we're in the middle of destroying it
			// so use a non-destructive reference here.
			Action act = a;
			if( act != null)
				act();
		}
		
		/// <summary>
		/// Destroy and true-quit listeners run before the log is closed, so they can still write to
		/// it.
		/// </summary>
		protected override void OnDestroy()
		{
			raise_event( Instance.e_OnDestroy );
			raise_event( Instance.e_OnTrueApplicationQuit );
			Log.Instance.LogEnd();
			base.OnDestroy();
		}
		
		public void OnApplicationQuit()
		{
			raise_event( Instance.e_OnApplicationQuit );
		}

		public void Update()
		{
			raise_event( Instance.e_OnUpdate );	
		}

		public void FixedUpdate()
		{
			raise_event( Instance.e_OnFixedUpdate );
		}

		public void LateUpdate()
		{
			raise_event( Instance.e_OnLateUpdate );
		}

		/// <summary>
		/// Static, unlike the other relays, so it can be called without holding the instance.
		/// </summary>
		public static void OnCleanExit()
		{
			raise_event( Instance.e_OnCleanExit );
		}

		public void OnSuspend()
		{
			raise_event( e_OnSuspend );
		}

		public void OnApplicationFocus( bool has_focus )
		{
			raise_event( e_OnApplicationFocus, has_focus );
		}

	}//end of class MessageRelay

}//end of namespace DORNEMEX.Globals.
