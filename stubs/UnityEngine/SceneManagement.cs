// Stands in for the Unity engine: UnityEngine.SceneManagement (scene loads complete and add nothing).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal int m_Handle;
		public bool isLoaded => m_Handle != 0 && SceneManager.s_loaded.Contains(m_Handle);
		/// <summary>
		/// Objects are not kept per scene here: the active scene returns every live root object,
		/// and any other scene returns none.
		/// </summary>
		public GameObject[] GetRootGameObjects() => m_Handle == SceneManager.s_active ? GameObject.s_all.FindAll(g => !g.m_destroyed && g.transform.parent == null).ToArray() : new GameObject[0];
	}

	public static class SceneManager
	{
		static readonly List<string> s_names = new List<string> { null, "Main" };
		internal static readonly List<int> s_loaded = new List<int> { 1 };
		internal static int s_active = 1;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		static Scene Of(int handle) => new Scene { m_Handle = handle };
		static int Handle(string name)
		{
			int i = s_names.IndexOf(name);
			if (i < 0) { s_names.Add(name); i = s_names.Count - 1; }
			return i;
		}

		public static bool SetActiveScene(Scene scene)
		{
			if (!scene.isLoaded) return false;
			s_active = scene.m_Handle;
			return true;
		}
		public static Scene GetSceneByName(string name) { int i = s_names.IndexOf(name); return i > 0 && s_loaded.Contains(i) ? Of(i) : default; }

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => new AsyncOperation(() => Loaded(sceneName, mode));

		static void Loaded(string sceneName, LoadSceneMode mode)
		{
			// Any name is accepted and given the next handle, where Unity fails for a scene
			// missing from the build.
			int h = Handle(sceneName);
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in GameObject.s_all.ToArray())
					if (!go.m_destroyed && go.transform.parent == null && !go.m_dontDestroy) go.DestroyNow();
				s_loaded.Clear();
			}
			if (!s_loaded.Contains(h)) s_loaded.Add(h);
			if (mode == LoadSceneMode.Single) SetActiveScene(Of(h));
			sceneLoaded?.Invoke(Of(h), mode);
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
		public static AsyncOperation UnloadSceneAsync(Scene scene)
		{
			if (!scene.isLoaded || s_loaded.Count < 2) return null;
			return new AsyncOperation(() =>
			{
				s_loaded.Remove(scene.m_Handle);
				if (s_active == scene.m_Handle) SetActiveScene(Of(s_loaded[0]));
			});
		}
	}
}
