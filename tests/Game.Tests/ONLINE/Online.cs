using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Steamworks;
using UnityEngine;
using WebServerStandIn;
using Xunit;

namespace Game.Tests.ONLINE
{
	/// <summary>
	/// Starts the web server stand-in and points the game's base URL setting at it; on dispose the
	/// server stops and the setting and the Steam stand-in go back to their start.
	/// </summary>
	sealed class OnlineSession : IDisposable
	{
		public readonly GameWebServer server = new GameWebServer();

		public OnlineSession()
		{
			CORE.BootTests.Boot();
			PlayerPrefs.SetString("NetBaseURL", server.BaseUrl);
			SteamStandIn.Reset();
			new DORNEMEX.GameState.NetErrorQueue();
		}

		public void Dispose()
		{
			server.Dispose();
			PlayerPrefs.DeleteKey("NetBaseURL");
			SteamStandIn.Reset();
		}
	}

	static class Online
	{
		/// <summary>
		/// Runs a coroutine as the engine would, one engine frame per wait, nested enumerators
		/// first; HTTP replies come on other threads, so each frame also gives them a moment.
		/// </summary>
		public static void Run(IEnumerator e, int max_frames = 5000)
		{
			var stack = new Stack<IEnumerator>();
			stack.Push(e);
			for (int i = 0; stack.Count > 0; ++i)
			{
				Assert.True(i < max_frames, "coroutine did not finish");
				IEnumerator top = stack.Peek();
				if (!top.MoveNext()) { stack.Pop(); continue; }
				if (top.Current is IEnumerator nested) { stack.Push(nested); continue; }
				Frame();
			}
		}

		public static void StepUntil(Func<bool> done, int max_frames = 5000)
		{
			for (int i = 0; !done(); ++i)
			{
				Assert.True(i < max_frames, "condition not reached");
				Frame();
			}
		}

		public static void Frame()
		{
			EngineLoop.Step();
			Thread.Sleep(1);
		}
	}
}
