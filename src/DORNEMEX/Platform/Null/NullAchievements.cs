/*
 * Achievements backend that ignores every completed-award notification.
 */
using UnityEngine;

namespace DORNEMEX.Platform.Null
{
    public class NullAchievements : IPlatAchievements
    {
        public void NotifyAchievementCompleted(AwardType ach)
        {
        }
    }
}
