/*
 * Tests what a DORNEMEXCoroutine<string> reports as its result, with the coroutine driven one
 * frame at a time by EngineLoop.Step. A coroutine master is made only when none exists, and it is
 * destroyed afterwards. One test starts two coroutines directly. The other steps a
 * NestedCoroutineIterator by hand over an iterator that starts a coroutine, yields it and then
 * reads its result.
 */
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;
using Xunit;

namespace Game.Tests.CORE
{
	[Collection("CORE")]
	public class CoroutineTests
	{
		static IEnumerator answers()
		{
			yield return null;
			yield return "first";
			// The wait between the two strings means "last" only comes after several frames, so
			// the tests step up to 30.
			yield return new WaitForSeconds(0.1f);
			yield return "last";
			yield return null;
		}

		static IEnumerator no_answer()
		{
			yield return null;
			// It yields no string, so it must end with no result and a null returnValue.
			yield return 7;
		}

		static IEnumerator read_result(List<string> seen)
		{
			var crt = DORNEMEXCoroutine<string>.Start("answers", answers());
			yield return crt.theCoroutine;
			seen.Add(crt.returnValue);
		}

		static GameObject make_master()
		{
			// Returns null when a master already exists, for example from a boot, so that
			// drop_master leaves that master alone.
			return DORNEMEXCoroutineMaster.isInstantiated ? null : new GameObject("CORE master", typeof(DORNEMEXCoroutineMaster));
		}

		static void drop_master(GameObject master)
		{
			if (master != null)
			{
				Object.Destroy(master);
				// The step lets the destroy take effect before the next test runs.
				EngineLoop.Step();
			}
		}

		[Fact]
		public void ResultIsTheLastYieldedValueOfItsType()
		{
			GameObject master = make_master();
			try
			{
				var crt = DORNEMEXCoroutine<string>.Start("answers", answers());
				var none = DORNEMEXCoroutine<string>.Start("no_answer", no_answer());
				Assert.False(crt.hasReturnValue);
				EngineLoop.Step(30);
				Assert.True(crt.hasReturnValue);
				Assert.Equal("last", crt.returnValue);
				Assert.False(none.hasReturnValue);
				Assert.Null(none.returnValue);
			}
			finally
			{
				drop_master(master);
			}
		}

		/// <summary>
		/// Stepped by hand (as screen handlers are), a coroutine waits for the one it yields
		/// before it reads that one's result.
		/// </summary>
		[Fact]
		public void NestedIterationWaitsForTheYieldedCoroutine()
		{
			GameObject master = make_master();
			try
			{
				var seen = new List<string>();
				var it = new NestedCoroutineIterator(read_result(seen));
				// Stops when read_result finishes or after 30 frames.
				for (int i = 0; i < 30 && it.MoveNext(); i++)
					EngineLoop.Step();
				Assert.Equal(new[] { "last" }, seen);
			}
			finally
			{
				drop_master(master);
			}
		}
	}
}
