using System;
using System.Collections;
using System.Reflection;
using DORNEMEX.Globals;
using DORNEMEX.Types;
using UnityEngine;

namespace Game.Tests.REST
{
	/// <summary>
	/// What REST's tests share: the game started as the engine starts it, reflection on serialized
	/// fields, and a game state proxy as its prefab would give.
	/// </summary>
	static class Rest
	{
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		static FieldInfo field(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, ALL | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			throw new MissingFieldException(name);
		}

		public static T Set<T>(this T o, string name, object v)
		{
			field(o.GetType(), name).SetValue(o, v);
			return o;
		}

		public static object Get(this object o, string name) { return field(o.GetType(), name).GetValue(o); }
		public static object Call(this object o, string name, params object[] args)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, ALL | BindingFlags.DeclaredOnly);
				if (m != null) return m.Invoke(o, args);
			}
			throw new MissingMethodException(name);
		}

		public static object GetStatic(Type t, string name) { return field(t, name).GetValue(null); }
		public static void SetStatic(Type t, string name, object v) { field(t, name).SetValue(null, v); }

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
			m_run_mode = (AppManager.AppRunModeType)Rest.GetStatic(typeof(AppManager), "s_run_mode");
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
