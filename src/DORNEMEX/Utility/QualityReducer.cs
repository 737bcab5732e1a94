using UnityEngine;

/// <summary>
/// Quality reduction logic for more mem resources.
/// </summary>

namespace DORNEMEX.Utility
{
    public class QualityReducer
    {
        /// <summary>
        /// Constructing an instance is the whole effect; the last entry in QualitySettings.names is
        /// taken as the lowest level.
        /// </summary>
        public QualityReducer()
        {
            //Reduce to Lowest
            QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);
        }
    }
}
