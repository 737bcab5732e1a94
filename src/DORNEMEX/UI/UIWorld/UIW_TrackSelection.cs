/*
 * Shows a track's picture in a UI image: SetId stores the id and immediately looks it up in the
 * game data's track list, setting the sprite only when a picture exists.
 */
using UnityEngine;
using DORNEMEX.GameState;

using DORNEMEX.UI.Attach;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Screens;

namespace DORNEMEX.UI.UIWorld
{
public class UIW_TrackSelection : MonoBehaviour
{
	[SerializeField] UnityEngine.UI.Image m_track;

    TrackId m_id;

    public void SetId( TrackId id )
    {
        m_id = id;
        set_track();        
    }

    void set_track()
    {
		if( m_id != null )
		{
			ITrackInfo info = GSProxy.gameState.GetGameDataProvider().trackList.GetById( m_id );
		    if( null != info.pictureTexture )
			{
				m_track.sprite = info.pictureTexture;
			}
		}
    }
}
}
