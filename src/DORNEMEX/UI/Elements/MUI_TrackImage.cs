/*
 * Shows a track's picture: SetTrackID stores the id, looks up the track in the game data
 * provider's track list and assigns its picture texture to the Image fetched in Element_Start.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements
{
    public class MUI_TrackImage : AValuelessElement
    {
        TrackId m_trackId;

        Image trackImage;

        protected override void Element_Start()
        {
            // SetTrackID depends on this; called before Element_Start, it finds trackImage still
            // null.
            trackImage = gameObject.GetComponent<Image>();
        }

        public void SetTrackID(TrackId id)
        {
            m_trackId = id;
        
            choose_image_from_track_ID();
        }

        void choose_image_from_track_ID()
        {
            ITrackInfo trackInfo = GSProxy.gameState.GetGameDataProvider().trackList.GetById(m_trackId);

            trackImage.sprite = trackInfo.pictureTexture;
        }

    }
}
