using DORNEMEX.GameState;
using UnityEngine;

namespace Game.Tests.OVERLAY
{
	static class GameState
	{
		/// <summary>
		/// The game state holder (player settings: the fade sets effect volumes from them), brought
		/// up as the start does when no one has yet.
		/// </summary>
		public static void Ensure()
		{
			if (!GSProxy.isInstantiated) new GameObject("GSProxy", typeof(GSProxy));
			for (int i = 0; i < 10 && !GSProxy.IsInited(); ++i) EngineLoop.Step();
		}
	}
}
