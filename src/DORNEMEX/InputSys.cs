/*
 * Keeps one DORNEMEXInput2 inside the InputSys singleton and returns it from Global.
 */
using UnityEngine;
using DORNEMEX.Input;

namespace DORNEMEX
{
	public class InputSys : Types.Singleton<InputSys>
	{
		private readonly IInputSystem m_global = new DORNEMEXInput2();

		public static IInputSystem Global()
		{
			return InputSys.Instance.m_global;
		}
	}
}
