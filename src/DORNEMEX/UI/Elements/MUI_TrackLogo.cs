/*
 * Shows a track's logo on a serialized Image. SetTrackID enables the image and then assigns the
 * logo texture from the matching track-list entry. TurnOffImage hides the image until the next
 * SetTrackID.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.Types;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Elements
{
    public class MUI_TrackLogo : AValuelessElement
    {		
        TrackId m_trackID;
        
        public Image trackImage;

        public void SetTrackID(TrackId id)
        {
            m_trackID = id;
            // The image is enabled before the sprite is assigned, so setting a track always makes
            // the logo visible again after TurnOffImage.
            TurnOnImage();
            choose_image_from_track_ID();
        }

        void choose_image_from_track_ID()
        {
            ITrackInfo trackInfo = GSProxy.gameState.GetGameDataProvider().trackList.GetById(m_trackID);

            trackImage.sprite = trackInfo.logoTexture;
        }

        public void TurnOffImage()
        {
            trackImage.enabled = false;
        }

        public void TurnOnImage()
        {
            trackImage.enabled = true;
        }

    }
}
