using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.Utility.Coroutines
{
	/// <summary>
	/// Steps a coroutine by hand, one step per MoveNext, running every IEnumerator it yields in
	/// place. A yielded AsyncOperation, or a coroutine started by DORNEMEXCoroutine, holds the
	/// steps until it is done; other yielded values take one step.
	/// </summary>
	public class NestedCoroutineIterator : IEnumerator
	{
		private readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		private object m_wait;

		public NestedCoroutineIterator(IEnumerator routine)
		{
			m_stack.Push(routine);
		}

		public object Current { get; private set; }

		public bool Update()
		{
			return MoveNext();
		}

		public bool MoveNext()
		{
			if (is_waiting())
				return true;
			while (m_stack.Count > 0)
			{
				IEnumerator top = m_stack.Peek();
				if (!top.MoveNext())
				{
					m_stack.Pop();
					continue;
				}
				Current = top.Current;
				if (Current is IEnumerator)
				{
					m_stack.Push((IEnumerator)Current);
					continue;
				}
				m_wait = Current;
				return true;
			}
			return false;
		}

		private bool is_waiting()
		{
			AsyncOperation op = m_wait as AsyncOperation;
			if (op != null)
				return !op.isDone;
			Coroutine crt = m_wait as Coroutine;
			return crt != null && DORNEMEXCoroutine.IsRunning(crt);
		}

		public void Reset()
		{
			throw new System.NotSupportedException();
		}
	}
}
