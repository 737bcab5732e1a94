/*
 * Shows a track's map: SetTrackID stores the id and assigns the map texture of the matching
 * track-list entry to the serialized Image.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements
{
    public class MUI_TrackMap : AValuelessElement
    {        
        TrackId m_trackID;

        public Image trackImage;

        public void SetTrackID(TrackId id)
        {
            m_trackID = id;
            choose_image_from_track_ID();
        }

        void choose_image_from_track_ID()
        {
            ITrackInfo trackInfo = GSProxy.gameState.GetGameDataProvider().trackList.GetById(m_trackID);

            trackImage.sprite = trackInfo.mapTexture;
        }

    }
}
