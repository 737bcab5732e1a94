/*
 * Maps string names to delegates of several shapes and invokes them by name. The shapes are
 * immediate actions, coroutine actions and value requests, each with or without one argument. All
 * kinds share one dictionary, so registering a name again replaces the earlier entry, whatever its
 * kind. A lookup casts the stored object to the delegate type that the Do or Get call expects.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DORNEMEX.Globals;
using DORNEMEX.Utility.Coroutines;
using DORNEMEX.Types;

namespace DORNEMEX.UI.MachUI
{
	public class MessageHandlerRegistry
	{
		public delegate IEnumerator CrtAction();

		public delegate IEnumerator CrtAction<T>(T t);

		Dictionary<string, object> m_dict;

		public MessageHandlerRegistry()
		{
			m_dict = new Dictionary<string, object>();
		}

		void register_x(string name, object o)
		{
			m_dict[name] = o;
		}

		T find_t<T>(string name) where T : class
		{
			// An unknown name throws KeyNotFoundException from the indexer. A name registered with
			// a different delegate type gives null from the as-cast, so the invocation that
			// follows throws NullReferenceException.
			object o = m_dict[name];
			T ret = o as T;
			if (ret == null)
			{
			}
			return ret;
		}

		//
		// Registering
		//

		public void RegisterImmediateAction(string name, Action a)
		{
			register_x(name, a);
		}

		public void RegisterImmediateAction<T>(string name, Action<T> a)
		{
			register_x(name, a);
		}
		

		public void RegisterAction( string name, CrtAction a )
		{
			register_x(name, a);
		}

		public void RegisterAction<T>(string name, CrtAction<T> a)
		{
			register_x(name, a);
		}

		public void RegisterRequest<TResult>(string name, Func<TResult> f)
		{
			register_x(name, f);
		}

		public void RegisterRequest<T, TResult>(string name, Func<T, TResult> f)
		{
			register_x(name, f);
		}



		//
		// Performing
		//

		public void DoImmediateAction(string name)
		{
			find_t<Action>(name)();
		}

		public void DoImmediateAction<T>(string name, T t)
		{
			find_t<Action<T>>(name)(t);
		}


		public IEnumerator DoAction( string name )
		{
			return find_t<CrtAction>(name)();
		}

		public IEnumerator DoAction<T>(string name, T t)
		{
			return find_t<CrtAction<T>>(name)(t);
		}

		public TResult GetValue<TResult>(string name)
		{
			return find_t<Func<TResult>>(name)();
		}

		public TResult GetValue<T,TResult>(string name, T t)
		{
			return find_t<Func<T, TResult>>(name)(t);
		}
	}

}
