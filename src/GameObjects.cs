/*
 * Builds the league collection "cup.val" from the global car list. MakeLeagueDriverInfos copies
 * each racing car's persona id, car number and four AI skill ratings into a LeagueDriverInfo.
 * MakeLeagueVAL then adds those records in car order, each under the name "Driver".
 */
using NHostData;
using PhysicsObjects;

internal class GameObjects
{
    public class LeagueDriverInfo
    {
        public PersonaId id;
        public int car_idx;
        public int number;
        public int speedway_rank;
        public int super_speedway_rank;
        public int short_course_rank;
        public int road_course_rank;
    }

    public static LeagueDriverInfo[] MakeLeagueDriverInfos()
    {
        CarList carList = CarList.GetGlobal();
        int racer_count = carList.GetRacingCarCount();
        // The array is sized by GetRacingCarCount and filled for indexes 0 to count-1, so car_idx
        // always equals the array position. A count of 0 gives an empty array and, in
        // MakeLeagueVAL, a collection with no Driver entries.
        LeagueDriverInfo[] dis = new LeagueDriverInfo[racer_count];
        for (int i = 0; i < racer_count; ++i)
        {
            dis[i] = new LeagueDriverInfo();

            IPersona persona = carList[i].persona;
            dis[i].id = persona.id;
            dis[i].number = persona.carNumber;
            dis[i].car_idx = i;
            dis[i].speedway_rank = persona.aiSkill.speedwayRating;
            dis[i].super_speedway_rank = persona.aiSkill.superSpeedwayRating;
            dis[i].short_course_rank = persona.aiSkill.shortcourseRating;
            dis[i].road_course_rank = persona.aiSkill.roadcourseRating;
        }

        return dis;
    }
    public static IValueFileObjectCollection MakeLeagueVAL()
    {
        LeagueDriverInfo[] drivers = MakeLeagueDriverInfos();
        CValueFileObjectCollection cv = new CValueFileObjectCollection("cup.val");
        for (int i = 0; i < drivers.Length; ++i)
        {
            cv.AddObject("Driver", drivers[i]);
        }

        return cv;
    }
}
