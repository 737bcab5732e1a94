/*
 * Request bodies for the web service, as plain classes with public fields; most wrap a single
 * value (a count, a reservation, a reason, a config map) in an object, and EmptyRequest carries no
 * fields at all.
 */
using System.Collections.Generic;
using WebAPI.ApplicationData;

namespace WebAPI.Request
{
    /// <summary>
    /// Sign-in: the user the platform vouches for.
    /// </summary>
    public class UserSessionCreateRequest
    {
        public string platform_user_id;
        public string name;
    }

    public class ReservationRequest { public int count; }

    /// <summary>
    /// Holds only capacity; GameSessionCreateRequest nests it under backend, apart from config and
    /// category.
    /// </summary>
    public class GSCR_BackendParams { public int capacity; }

    public class GameSessionCreateRequest
    {
        public GSCR_BackendParams backend;
        public Dictionary<string, string> config;
        public string category;
    }

    public class JoinRequest { public string reservation; }

    /// <summary>
    /// Same config map shape as GameSessionCreateRequest.config and
    /// UserSessionConfigRequest.config.
    /// </summary>
    public class GameSessionConfigRequest { public Dictionary<string, string> config; }

    public class LeaveRequest { public string reason; }

    public class EmptyRequest { }

    public class UserSessionConfigRequest { public Dictionary<string, string> config; }

    public class GameSessionScoreEvent { public ScoreData data; }

    public class ConsumeInvitationRequest { public string invitation_id; }

    public class MultipleInviteRequest
    {
        public string platform_session_id;
        /// <summary>
        /// Many platform user ids travel under one platform session id.
        /// </summary>
        public string[] platform_user_ids;
    }

    public class LeaderboardPostRequest { public LeaderboardPost[] posts; }

    public class LeaderboardAdvanceTimeRequest { public string[] names; }
}
