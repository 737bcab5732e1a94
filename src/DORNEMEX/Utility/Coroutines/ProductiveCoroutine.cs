using System.Collections;

namespace DORNEMEX.Utility.Coroutines
{
	/// <summary>
	/// Runs a coroutine that produces a T, when yielded from another coroutine. Each non-null T
	/// it yields is kept as the value (and waits a frame); everything else it yields is passed on.
	/// </summary>
	public class ProductiveCoroutine<T> : IEnumerator
	{
		private readonly IEnumerator m_routine;
		private T m_value;
		private bool m_has_value;

		public ProductiveCoroutine(IEnumerator routine)
		{
			m_routine = routine;
		}

		public bool HasValue()
		{
			return m_has_value;
		}

		public T Value()
		{
			return m_value;
		}

		public object Current { get; private set; }

		public bool MoveNext()
		{
			if (!m_routine.MoveNext())
				return false;
			Current = m_routine.Current;
			if (Current is T)
			{
				m_value = (T)Current;
				m_has_value = true;
				Current = null;
			}
			return true;
		}

		public void Reset()
		{
			throw new System.NotSupportedException();
		}
	}
}
