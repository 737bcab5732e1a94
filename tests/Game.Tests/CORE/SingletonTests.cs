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
			TimeConfigurator.Instance?.Destroy();
			var first = new TimeConfigurator();
			try
			{
				Assert.Throws<InvalidOperationException>(() => new TimeConfigurator());
				Assert.Same(first, TimeConfigurator.Instance);
			}
			finally
			{
				first.Destroy();
			}
			Assert.False(TimeConfigurator.isInstantiated);
			var again = new TimeConfigurator();
			Assert.Same(again, TimeConfigurator.Instance);
			again.Destroy();
		}

		[Fact]
		public void LazySingletonIsMadeOnFirstUse()
		{
			BaseSingleton<LoadingIndicator>.Instance?.Destroy();
			Assert.False(BaseSingleton<LoadingIndicator>.isInstantiated);

			LoadingIndicator.PushLoad("CORE test");
			LoadingIndicator made = BaseSingleton<LoadingIndicator>.Instance;
			Assert.NotNull(made);
			LoadingIndicator.PopLoad("CORE test");
			Assert.Same(made, LoadingIndicator.Instance);
			made.Destroy();
		}

		[Fact]
		public void ComponentSingletonMadeTwiceKeepsTheFirst()
		{
			var a = new GameObject("CORE first", typeof(ErrorHandler));
			ErrorHandler first = ErrorHandler.Instance;
			var b = new GameObject("CORE second", typeof(ErrorHandler));
			EngineLoop.Step();
			Assert.Same(first, ErrorHandler.Instance);
			Assert.True(b == null);
			UnityEngine.Object.Destroy(a);
			EngineLoop.Step();
		}
	}
}
