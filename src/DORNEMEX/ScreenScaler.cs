/*
 * Drives a CanvasScaler's scale factor from the player's screen scale setting. On PC platforms,
 * Start first switches the scaler to scale with screen size against a 1920x1080 reference,
 * expanding to fit. Every frame, Update reads the setting (1 outside play mode) and writes it to
 * the scaler only when it differs from the last value applied.
 */
using UnityEngine;

namespace DORNEMEX
{
    public class ScreenScaler : MonoBehaviour
    {
        [SerializeField]
        private UnityEngine.UI.CanvasScaler     m_cs;
        /// <summary>
        /// Last factor written or seen; it stays -1 only when no scaler is assigned, in which case
        /// Update does nothing anyway.
        /// </summary>
        private float                           m_previous_scale = -1.0f;

        //____________________________________________________________________________
        // Use this for initialization
        void Start()
        {
            if (null != m_cs)
            {
                if (PlatformProxy.platformFeatures.GetPlatformType().isPC)
                {
                    m_cs.uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ScaleWithScreenSize;
                    m_cs.referenceResolution = new Vector2(1920.0f, 1080.0f);
                    m_cs.screenMatchMode = UnityEngine.UI.CanvasScaler.ScreenMatchMode.Expand;
                }
                // Seeding from the scaler's current factor means Update writes only when the
                // setting differs from what the scaler already uses.
                m_previous_scale = m_cs.scaleFactor;
            }
        }

        //____________________________________________________________________________
        // Update is called once per frame
        void Update()
        {
            if (null != m_cs)
            {
                float scale_factor = 0.0f;

                if (Application.isPlaying)
                {
                    var settings = DORNEMEX.GameState.GSProxy.playerState.GetSettingsData();
                    scale_factor = settings.screenScaleFactor;
                }
                else
                {
                    scale_factor = 1.0f;
                }
                // Approximately avoids rewriting the factor every frame because of float noise.
                if (!Mathf.Approximately(scale_factor, m_previous_scale))
                {
                    m_previous_scale = scale_factor;
                    m_cs.scaleFactor = m_previous_scale;
                }
            }
        }



    }
}
