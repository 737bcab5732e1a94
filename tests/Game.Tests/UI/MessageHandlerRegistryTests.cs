/*
 * Tests a registry that maps names to UI handlers: immediate actions with or without an argument,
 * coroutine actions, and requests with or without an argument. One test checks that each call
 * reaches its delegate and that registering a name again replaces the handler. The other checks
 * the exceptions for an unknown name and for a call whose type arguments differ from the
 * registration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.MachUI;
using Xunit;

namespace Game.Tests.UI
{
	[Collection("UI")]
	public class MessageHandlerRegistryTests
	{
		/// <summary>
		/// Yields after each number, so the list grows only as the caller steps the enumerator.
		/// With n = 3, draining it gives 1, 2, 3.
		/// </summary>
		static IEnumerator count_to(List<int> seen, int n)
		{
			for (int i = 1; i <= n; i++)
			{
				seen.Add(i);
				yield return null;
			}
		}

		[Fact]
		public void EachNameReachesTheHandlerRegisteredLastForIt()
		{
			var registry = new MessageHandlerRegistry();
			var seen = new List<int>();
			string title = null;
			registry.RegisterImmediateAction("Clear", () => seen.Clear());
			registry.RegisterImmediateAction<string>("SetTitle", t => title = t);
			registry.RegisterAction<int>("CountTo", n => count_to(seen, n));
			registry.RegisterRequest<string, bool>("IsVisible", id => id == "League");
			registry.RegisterRequest<int>("GetCount", () => seen.Count);

			registry.DoImmediateAction("SetTitle", "CREATE LOBBY");
			Assert.Equal("CREATE LOBBY", title);
			IEnumerator action = registry.DoAction("CountTo", 3);
			while (action.MoveNext()) { }
			Assert.Equal(new[] { 1, 2, 3 }, seen);
			Assert.Equal(3, registry.GetValue<int>("GetCount"));
			Assert.True(registry.GetValue<string, bool>("IsVisible", "League"));
			registry.DoImmediateAction("Clear");
			Assert.Empty(seen);

			// Registering IsVisible again replaces the earlier handler, so the same query for
			// "League" now gives false.
			registry.RegisterRequest<string, bool>("IsVisible", id => false);
			Assert.False(registry.GetValue<string, bool>("IsVisible", "League"));
		}

		[Fact]
		public void UnknownNamesAndOtherShapesFail()
		{
			var registry = new MessageHandlerRegistry();
			registry.RegisterImmediateAction<int>("SetCount", n => { });

			Assert.Throws<KeyNotFoundException>(() => registry.DoImmediateAction("Missing"));
			// The type argument must match the registered delegate exactly.
			Assert.Throws<NullReferenceException>(() => registry.DoImmediateAction<long>("SetCount", 1L));
			// A known name asked for in another shape throws NullReferenceException, unlike the
			// KeyNotFoundException for an unknown name.
			Assert.Throws<NullReferenceException>(() => registry.GetValue<int>("SetCount"));
		}
	}
}
