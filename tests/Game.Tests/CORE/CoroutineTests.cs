using System.Collections;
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
			yield return new WaitForSeconds(0.1f);
			yield return "last";
			yield return null;
		}

		static IEnumerator no_answer()
		{
			yield return null;
			yield return 7;
		}

		[Fact]
		public void ResultIsTheLastYieldedValueOfItsType()
		{
			GameObject master = DORNEMEXCoroutineMaster.isInstantiated ? null : new GameObject("CORE master", typeof(DORNEMEXCoroutineMaster));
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
				if (master != null)
				{
					Object.Destroy(master);
					EngineLoop.Step();
				}
			}
		}
	}
}
