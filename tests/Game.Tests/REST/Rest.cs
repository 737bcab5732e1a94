using System;
using DORNEMEX.Globals;
using Game.Tests.DATA;
using UnityEngine;

namespace Game.Tests.REST
{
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
			world = new Game.Tests.DATA.World();
			Environment.SetEnvironmentVariable("USERPROFILE", userDir);
			m_run_mode = (AppManager.AppRunModeType)Reflect.GetStatic(typeof(AppManager), "s_run_mode");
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
