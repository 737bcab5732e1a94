/*
 * Reports a completed achievement, given as an AwardType.
 */
namespace DORNEMEX
{
    public interface IPlatAchievements
    {
        void NotifyAchievementCompleted(AwardType ach);
    }
}
