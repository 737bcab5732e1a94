/*
 * Fills an ordered row of star images with filled, empty or player-highlighted sprites from
 * MachStyleSupplier.
 */
using UnityEngine.UI;
using UnityEngine;

namespace DORNEMEX.UI.Elements.MachElements
{
    public class StarDisplay : MonoBehaviour
    {
        [SerializeField]
        private Image[] m_ordered_stars = null;

        /// <summary>
        /// The first rank stars are filled and the rest are empty; a rank at or above the array
        /// length fills all of them, and a rank of 0 or below fills none.
        /// </summary>
        public void SetStars(int rank)
        {
            for (int i = 0; i < m_ordered_stars.Length; i++)
            {
                m_ordered_stars[i].sprite = (i < rank) ? MachStyleSupplier.teamRankingFilled : MachStyleSupplier.teamRankingEmpty;
            }
        }

        /// <summary>
        /// Highlight the stars over the player.
        /// </summary>
        /// <param name="teamRank">the team rank</param>
        /// <param name="playerRank">the players new rank</param>
        public void SetStars(int teamRank, int playerRank)
        {
            // When the player's rank is not above the team's rank, the plain team display is used.
            if(playerRank <= teamRank)
            {
                SetStars(teamRank);
            }
            else
            {
                // With team 2, player 4 and five stars: stars 0 and 1 are filled, stars 2 and 3
                // get the player sprite, and star 4 is empty.
                for (int i = 0; i < m_ordered_stars.Length; i++)
                {
                    if (i >= playerRank)
                    {
                        m_ordered_stars[i].sprite = MachStyleSupplier.teamRankingEmpty;
                    }
                    else if(i >= teamRank)
                    {
                        m_ordered_stars[i].sprite = MachStyleSupplier.teamRankingPlayerFilled;
                    }
                    else
                    {
                        m_ordered_stars[i].sprite = MachStyleSupplier.teamRankingFilled;
                    }

                }
            }
        }
    }
}
