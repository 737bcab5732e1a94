using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

namespace Game.Tests.OVERLAY
{
	/// <summary>
	/// Objects the app keeps from its prefabs and scenes, made here unless one is up (each returns
	/// the object made, or null): the audio mixer manager (the fader sets effect volumes on its main
	/// mixer), the font provider (the name scaler measures with its font), the jingle player (no
	/// jingles), the shadow quality settings (default profiles) and the critical messages (the
	/// controller prompt).
	/// </summary>
	static class AppPrefabs
	{
		static GameObject make<T>(Func<Type, object> asset) where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			go.SetActive(false);
			T c = go.AddComponent<T>();
			foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (asset(f.FieldType) is object a) f.SetValue(c, a);
			go.SetActive(true);
			return go;
		}

		public static GameObject AudioMixerManager()
		{
			return DORNEMEXAudioMixerManager.isInstantiated ? null : make<DORNEMEXAudioMixerManager>(t => t == typeof(AudioMixer) ? new AudioMixer() : null);
		}

		public static GameObject FontProvider()
		{
			return DORNEMEXFontProvider.isInstantiated ? null : make<DORNEMEXFontProvider>(t => t == typeof(Font) ? new Font() : null);
		}

		public static GameObject JinglePlayer()
		{
			return global::JinglePlayer.isInstantiated ? null : make<JinglePlayer>(t => t == typeof(List<JinglePlayer.JingleData>) ? new List<JinglePlayer.JingleData>() : null);
		}

		public static GameObject CriticalMessages()
		{
			if (PlatformCriticalMessage.isInstantiated) return null;
			var go = new GameObject("PlatformCriticalMessages");
			go.SetActive(false);
			PHYS.TrackScene.parts<PlatformCriticalMessage>(go);
			go.SetActive(true);
			return go;
		}

		public static GameObject ShadowQualitySettings()
		{
			return DORNEMEX.Types.MonoLazySingleton<DORNEMEXShadowQualitySettings>.IsInstantiated ? null : make<DORNEMEXShadowQualitySettings>(t =>
			{
				if (t != typeof(DORNEMEXQualitySettings)) return null;
				var profile = ScriptableObject.CreateInstance<DORNEMEXQualitySettings>();
				foreach (FieldInfo f in t.GetFields())
					if (f.FieldType == typeof(DORNEMEXQualitySettings.ShadowSettings)) f.SetValue(profile, new DORNEMEXQualitySettings.ShadowSettings());
				return profile;
			});
		}
	}
}
