using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

namespace Game.Tests.OVERLAY
{
	/// <summary>
	/// Objects the app boots from its prefabs, made here unless one is up (each returns the object
	/// made, or null): the audio mixer manager (the fader sets effect volumes on its main mixer), the
	/// font provider (the name scaler measures with its font) and the jingle player (a joining
	/// player's jingle), holding no jingle.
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
			return global::JinglePlayer.isInstantiated ? null : make<global::JinglePlayer>(t => t == typeof(List<global::JinglePlayer.JingleData>) ? new List<global::JinglePlayer.JingleData>() : null);
		}
	}
}
