/*
 * On Start, creates one panel prefab per song under this object, in the title-sorted order
 * MusicPlayer supplies. It fills in the artist and title, and sets the album text only when it is
 * neither null nor empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DORNEMEX.UI.MusicCredits
{
	public class MusicCreditsPopulator : MonoBehaviour
	{
		[SerializeField]
		MusicCreditPanel m_panel_prefab;

		void Start()
		{
			List<MusicPlayer.MusicData> musicData = MusicPlayer.GetMusicDataAlphaSortedBySongTitle();
			
			int music_count = MusicPlayer.GetMusicCount();
            for ( int i = 0; i < music_count; i++ )
			{
				MusicCreditPanel panel = Instantiate(m_panel_prefab);
				// Passing false keeps the prefab's local layout values instead of preserving its
				// world position.
				panel.transform.SetParent(transform, false);
				MusicPlayer.MusicData data = musicData[i];
				panel.Artist.text = data.artist;
				panel.Track.text = data.song_title;
				
				string album = data.album_title;
				if (album != null
					&& album != string.Empty)
				{
					panel.Label.text = album;
				}
			}
		}
	}
}
