/*
 * Tests the three singleton kinds: a plain one made with new, a lazy one made by its first static
 * call, and a component one on a GameObject. The plain instances are moved aside with Slot and
 * restored in finally, so the booted game's instances survive.
 */
using System;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using UnityEngine;
using Xunit;

namespace Game.Tests.CORE
{
	[Collection("CORE")]
	public class SingletonTests
	{
		[Fact]
		public void PlainSingletonMadeTwiceIsRefusedUntilDestroyed()
		{
			TimeConfigurator prev = Slot<TimeConfigurator>.Take();
			try
			{
				var first = new TimeConfigurator();
				// A second construction while the first is live throws and leaves the first as
				// Instance.
				Assert.Throws<InvalidOperationException>(() => new TimeConfigurator());
				Assert.Same(first, TimeConfigurator.Instance);
				first.Destroy();
				Assert.False(TimeConfigurator.isInstantiated);
				var again = new TimeConfigurator();
				Assert.Same(again, TimeConfigurator.Instance);
			}
			finally
			{
				Slot<TimeConfigurator>.Put(prev);
			}
		}

		[Fact]
		public void LazySingletonIsMadeOnFirstUse()
		{
			LoadingIndicator prev = Slot<LoadingIndicator>.Take();
			try
			{
				Assert.False(BaseSingleton<LoadingIndicator>.isInstantiated);
				// PushLoad alone must create the instance.
				LoadingIndicator.PushLoad("CORE test");
				LoadingIndicator made = BaseSingleton<LoadingIndicator>.Instance;
				Assert.NotNull(made);
				LoadingIndicator.PopLoad("CORE test");
				Assert.Same(made, LoadingIndicator.Instance);
			}
			finally
			{
				Slot<LoadingIndicator>.Put(prev);
			}
		}

		[Fact]
		public void ComponentSingletonMadeTwiceKeepsTheFirst()
		{
			var a = new GameObject("CORE first", typeof(ErrorHandler));
			ErrorHandler first = ErrorHandler.Instance;
			var b = new GameObject("CORE second", typeof(ErrorHandler));
			EngineLoop.Step();
			Assert.Same(first, ErrorHandler.Instance);
			// The duplicate's GameObject is gone after the step, so Unity's overloaded == reports
			// it equal to null.
			Assert.True(b == null);
			UnityEngine.Object.Destroy(a);
			EngineLoop.Step();
		}
	}
}
