using System;
using System.Reflection;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using Game.Tests.DATA;
using UnityEngine;

namespace Game.Tests.REST
{
	/// <summary>
	/// What REST's tests share: the game started as the engine starts it (reflection on serialized
	/// fields is DATA's R).
	/// </summary>
	static class Rest
	{
		/// <summary>AppPreBegin and AppBegin as the engine calls them, then frames until inited.</summary>
		public static void Boot()
		{
			if (!BaseSingleton<AppManager>.isInstantiated)
			{
				foreach (string name in new[] { "AppPreBegin", "AppBegin" })
					typeof(AppManager).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
			}
			for (int frames = 0; frames < 600 && !AppManager.IsInited(); frames++)
				EngineLoop.Step();
		}
	}

	/// <summary>
	/// The game project started, with DATA's game data and state (World), user files in a fresh
	/// folder (USERPROFILE) and no key held. Dispose puts the process back as it was.
	/// </summary>
	class GameSession : IDisposable
	{
		public readonly string userDir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "rest-" + Guid.NewGuid().ToString("N"));
		public readonly Game.Tests.DATA.World world;
		readonly string m_user_profile = Environment.GetEnvironmentVariable("USERPROFILE");
		readonly AppManager.AppRunModeType m_run_mode;

		public GameSession()
		{
			Rest.Boot();
			world = new Game.Tests.DATA.World();
			Environment.SetEnvironmentVariable("USERPROFILE", userDir);
			m_run_mode = (AppManager.AppRunModeType)R.GetStatic(typeof(AppManager), "s_run_mode");
			AppManager.SetAppRunMode(AppManager.AppRunModeType.GAME_PROJECT);
			Input.ResetKeys();
		}

		public virtual void Dispose()
		{
			Input.ResetKeys();
			AppManager.SetAppRunMode(m_run_mode);
			Environment.SetEnvironmentVariable("USERPROFILE", m_user_profile);
			if (System.IO.Directory.Exists(userDir))
				System.IO.Directory.Delete(userDir, true);
			world.Dispose();
		}
	}
}
