/*
 * While enabled, overrides the global shadow and vsync quality settings and restores the previous
 * values on disable. Because the saved values live in fields, each OnEnable must be followed by an
 * OnDisable before the next one. Otherwise the overridden values would be saved as the ones to
 * restore.
 */
using UnityEngine;

namespace DORNEMEX.VictoryLane
{
    public class VictoryLaneSettingsManager : MonoBehaviour
    {
        private int m_oldVsyncCount;
        private DORNEMEXQualitySettings.ShadowSettings m_old = new DORNEMEXQualitySettings.ShadowSettings();

        /// <summary>
        /// The current values are copied before they are overwritten; reversing this order would
        /// save the override itself.
        /// </summary>
        void OnEnable()
        {
            m_old.shadowCascades = QualitySettings.shadowCascades;
            m_old.shadowDistance = QualitySettings.shadowDistance;
            m_old.shadowProjection = QualitySettings.shadowProjection;
            m_old.shadowCascade2Split = QualitySettings.shadowCascade2Split;
            m_old.shadowCascade4Split = QualitySettings.shadowCascade4Split;
            m_oldVsyncCount = QualitySettings.vSyncCount;
            
            QualitySettings.shadowCascades = 4;
            QualitySettings.shadowDistance = 100f;
            QualitySettings.shadowCascade2Split = 0f;
            // These are fractions of shadowDistance, so at 100 units the four cascades end at 10,
            // 20, 60 and 100.
            QualitySettings.shadowCascade4Split = new Vector3(0.1f, 0.2f, 0.6f);
            QualitySettings.shadowProjection = ShadowProjection.CloseFit;
            // A value of 1 waits for every vertical blank, capping the frame rate at the display
            // refresh.
            QualitySettings.vSyncCount = 1; // On phones always use vsync so we just updating to 60fps out of the box
        }

        void OnDisable()
        {
            // Revert to prev if leaving
            QualitySettings.shadowCascades = m_old.shadowCascades;
            QualitySettings.shadowDistance = m_old.shadowDistance;
            QualitySettings.shadowCascade2Split = m_old.shadowCascade2Split;
            QualitySettings.shadowCascade4Split = m_old.shadowCascade4Split;
            QualitySettings.shadowProjection = m_old.shadowProjection;
            // All six values captured in OnEnable are restored, including vsync.
            QualitySettings.vSyncCount = m_oldVsyncCount;
        }
    }
}
