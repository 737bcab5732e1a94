/*
 * Plain message bodies with public fields and no logic besides one factory: a leaderboard value, a
 * connection report for one game and round, and a post-race analytics record with its settings
 * nested.
 */
namespace WebAPI
{
    public class LeaderboardPost
    {
        public string name;
        public float val;

        /// <summary>
        /// Builds a post in one call; for example, Create("laps", 12.5f) gives name "laps" and val
        /// 12.5.
        /// </summary>
        public static LeaderboardPost Create(string name, float val)
        {
            LeaderboardPost p = new LeaderboardPost();
            p.name = name;
            p.val = val;
            return p;
        }
    }

    public class ConnectionInfoMessage
    {
        public string game_id;
        public string round_id;
        /// <summary>
        /// An int, unlike the bool flags beside it.
        /// </summary>
        public int twoway;
        public bool is_sim;
        public bool is_custom_setup;
    }

    public class PostRaceAnalyticsData
    {
        /// <summary>
        /// Every setting is a string except custom_ai, which is an int.
        /// </summary>
        public class Settings
        {
            public string race_length;
            public string ai_factor;
            public int custom_ai;
            public string wear;
            public string flags;
            public string stages;
            public string career_difficulty;
        }

        public int user_id;
        public string platform;
        public string gamestate_name;
        public string league;
        public string event_name;
        public string track_name;
        public bool custom_setup;
        public bool stability_help;
        public bool auto_trans;
        public string damage;
        public string pqr;
        public string jingle;
        /// <summary>
        /// It has no initialiser, so it stays null until assigned.
        /// </summary>
        public Settings settings;
        public int ai_strength;
        public int start_pos;
        public float qualify_time;
        public int finish_pos;
        public float fastest_lap;
        public int total_races;
    }
}
