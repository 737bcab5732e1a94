/*
 * Base for mode runners: DoScreen and DoRunner start a screen handler's or a nested runner's Run()
 * as a DORNEMEXCoroutine named by its ToString(), and return the Unity Coroutine so callers can
 * yield on it.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX.UI.Screens;
using DORNEMEX.Utility.Coroutines;

namespace DORNEMEX.UI
{
	public abstract class AModeRunner : IModeRunner
	{
		public abstract IEnumerator Run();

		protected Coroutine DoScreen(IScreenHandler handler)
		{
			return DORNEMEXCoroutine<IScreenHandler>.Start(handler.ToString(),handler.Run()).theCoroutine;
			
		}

		protected Coroutine DoRunner(IModeRunner runner)
		{
			return DORNEMEXCoroutine<IModeRunner>.Start(runner.ToString(),runner.Run()).theCoroutine;
		}
	}	
}
