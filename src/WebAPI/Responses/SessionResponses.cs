namespace WebAPI.Responses
{
    public class EmptyResponse { }

    /// <summary>
    /// Values in fields pair by position with the keys asked for.
    /// </summary>
    public class GameSessionInfo
    {
        public string id;
        public SessionKeepaliveData srv;
        public string[] fields;
    }

    public class BrowseResponse { public GameSessionInfo[] games; }

    public class UserSessionInfo
    {
        public SessionUserListEntry user;
        public string[] fields;
    }

    public class UserSessionInfoList { public UserSessionInfo[] users; }

    /// <summary>
    /// The joined game and where its title server listens for this user's key.
    /// </summary>
    public class JoinResponse
    {
        public string game_id;
        public string host;
        public int port;
        public int key;
    }

    public class ReservationResponse { }

    public class ScoreResponse { }
}
