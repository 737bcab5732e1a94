using DORNEMEX.Types;
using Game.Tests.DATA;
using UnityEngine;
using Xunit;
using static DORNEMEXSpotter;

namespace Game.Tests.REST
{
	public class SpotterTests
	{
		static AudioClip clip(string name) { return AudioClip.Create(name, 22050, 1, 44100, false); }

		/// <summary>
		/// A voice pack as the spotter bundle holds it: a prefab whose dictionary lists the clips,
		/// named [pack]PHRASE[weight] and, for an override, (OVERRIDE) after the weight.
		/// </summary>
		static GameObject voice_pack()
		{
			var pack = new GameObject("vale", typeof(SpotterDictionary));
			pack.GetComponent<SpotterDictionary>().Set("m_clips", new[] {
				clip("[vale]SP_CAR_LEFT[90]"), clip("[vale]SP_CAR_LEFT_ROAD_COURSE[90]"),
				clip("[vale]SP_CLEAR[50]"), clip("[vale]SP_CLEAR[70](CH_WIN)") });
			return pack;
		}

		[Fact]
		public void SpotterPlaysThePhraseForARaceEvent()
		{
			using (new GameSession())
			{
				bool made = !BaseSingleton<SpotterAudioProvider>.isInstantiated;
				if (made) new SpotterAudioProvider();
				GameObject pack = voice_pack();
				var go = new GameObject("spotter");
				go.SetActive(false);
				AudioSource radio = go.AddComponent<AudioSource>();
				DORNEMEXSpotter spotter = go.AddComponent<DORNEMEXSpotter>();
				try
				{
					SpotterAudioProvider.SetSpotterDictionary(pack);
					SpotterAudioProvider.Init(radio);

					// A car comes up on the left: the physics side queues the phrase, the spotter plays it.
					spotter.Call("play_id", SpotterPhraseID.SP_CAR_LEFT);
					AudioSource said = SpotterAudioProvider.GetAudio(SpotterPhraseID.SP_CAR_LEFT);
					Assert.Equal("[vale]SP_CAR_LEFT[90]", said.clip.name);
					Assert.True(said.isPlaying);
					// The next phrase waits until this one has been said.
					Assert.Equal(said.clip.length, (float)spotter.Get("m_phrase_time"));

					// On a road course the left/right calls have their own lines.
					spotter.Set("m_is_road_course", true);
					spotter.Call("play_id", SpotterPhraseID.SP_CAR_LEFT);
					Assert.True(SpotterAudioProvider.GetAudio(SpotterPhraseID.SP_CAR_LEFT_ROAD_COURSE).isPlaying);

					// A phrase the pack has no line for is dropped.
					spotter.Set("m_phrase_time", 0f);
					spotter.Call("play_id", SpotterPhraseID.SP_GREEN_FLAG);
					Assert.Equal(0f, (float)spotter.Get("m_phrase_time"));
				}
				finally
				{
					Object.Destroy(go);
					Object.Destroy(pack);
					Object.Destroy((Object)BaseSingleton<SpotterAudioProvider>.Instance.Get("m_dictionary_object"));
					EngineLoop.Step();
					if (made) BaseSingleton<SpotterAudioProvider>.Instance.Destroy();
				}
			}
		}

		[Fact]
		public void AnOverrideReplacesOnlyThePhrasesItHas()
		{
			CORE.BootTests.Boot();
			bool made = !BaseSingleton<SpotterAudioProvider>.isInstantiated;
			if (made) new SpotterAudioProvider();
			GameObject pack = voice_pack();
			var radio = new GameObject("radio", typeof(AudioSource)).GetComponent<AudioSource>();
			try
			{
				SpotterAudioProvider.SetSpotterDictionary(pack);
				SpotterAudioProvider.Init(radio);
				SpotterManager.SetSpotterOverride(SpotterPhraseOverride.CH_WIN);
				Assert.Equal("[vale]SP_CLEAR[70](CH_WIN)", SpotterAudioProvider.GetAudio(SpotterPhraseID.SP_CLEAR).clip.name);
				Assert.Equal("[vale]SP_CAR_LEFT[90]", SpotterAudioProvider.GetAudio(SpotterPhraseID.SP_CAR_LEFT).clip.name);
				SpotterManager.SetSpotterOverride(SpotterPhraseOverride.NONE);
				Assert.Equal("[vale]SP_CLEAR[50]", SpotterAudioProvider.GetAudio(SpotterPhraseID.SP_CLEAR).clip.name);
				Assert.Null(SpotterAudioProvider.GetAudio(SpotterPhraseID.SP_YELLOW_FLAG));
			}
			finally
			{
				Object.Destroy(radio.gameObject);
				Object.Destroy(pack);
				Object.Destroy((Object)BaseSingleton<SpotterAudioProvider>.Instance.Get("m_dictionary_object"));
				EngineLoop.Step();
				if (made) BaseSingleton<SpotterAudioProvider>.Instance.Destroy();
			}
		}
	}
}
