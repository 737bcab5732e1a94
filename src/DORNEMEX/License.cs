using UnityEngine;

namespace DORNEMEX
{
    /// <summary>
    /// Defines all of the license levels along with the necessary speedscore needed to reach that level
    /// </summary>
    [CreateAssetMenu(fileName = "New License Data", menuName = "DORNEMEX/License Data")]
    public class License : ScriptableObject
    {
        public int licenseChange { get; set; }

        [SerializeField]
        Sprite[] m_licenseSprites;

        [SerializeField]
        public int[] m_licenseSpeedScoreRequirements;

        /// <summary>
        /// Returns that amount of rating needed to get the proper license
        /// </summary>
        public int RatingNeededForLicense(int licenseLevel)
        {
            return m_licenseSpeedScoreRequirements[licenseLevel];
        }

        public Sprite GetSprite(int license_idx)
        {
            return m_licenseSprites[license_idx];
        }

        public int GetHighestLevel()
        {
            // An empty requirements array gives -1, and DetermineHighestGoalEarned then returns 0
            // without checking.
            return m_licenseSpeedScoreRequirements.Length - 1;
        }

        public bool ThereWasAChange()
        {
            // Only positive values count as a change; zero and negative do not.
            return  licenseChange > 0;
        }
        

/// <summary>
/// Takes the speedscore and returns the highest license level for that speedscore
/// </summary>
public int DetermineHighestGoalEarned(int rating)
        {
            // A rating below level 0's requirement still returns level 0.
            int licenseLevel = 0;
            for (int i = 0; i <= GetHighestLevel(); i++)
            {
                if (rating >= RatingNeededForLicense(i))
                {
                    licenseLevel = i;
                }
                else
                {
                    break;
                }
            }
            return licenseLevel;
        }
    }
}
