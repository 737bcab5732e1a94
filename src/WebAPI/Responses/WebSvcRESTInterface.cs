/*
 * Declares the plain field shapes of web service responses as partial classes. The newsfeed code
 * reads NewsItem, NewsfeedItemVersion, NewsfeedListResponse and NewsfeedItemResponse.
 */
using System;
using System.Web;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.

namespace WebAPI.Responses
{
    public partial class StatsResponse
    {
        public int active_players;
        public int active_lobbies;
        public int races_in_last_24hours;
        public int total_races;
    }
}

namespace WebAPI.Responses
{
    public partial class LeaderboardEntry
    {
        public string platform_user_id;
        public string display_name;
        public float val;
        public bool is_verified_user;
    }
}

namespace WebAPI.Responses
{
	public partial class LeaderboardQueryResponse
	{
		public LeaderboardEntry[] entries;
	}
}

namespace WebAPI.Responses
{
    [Serializable]
    public partial class NewsItem
    {
        public int Id;
        public int Version;
        /// <summary>
        /// The newsfeed list is sorted ascending by this value.
        /// </summary>
        public int Order;
        public string Title;
        public string Brief;
        public string Text;
        public string TextAttribution;
        public string TextSource;
        public byte[] ImageData;
        public string ImageAttribution;
        public string Category;
    }
}

namespace WebAPI.Responses
{
	public partial class NewsfeedItemVersion
	{
		public int Id;
		/// <summary>
		/// An item is fetched anew unless the cache holds the same Id with an equal Version; the
		/// newsfeed code sets this to -1 to mark an entry already cached.
		/// </summary>
		public int Version;
	}
}

namespace WebAPI.Responses {
	public partial class NewsfeedListResponse {
		public bool is_store_enabled;
		public bool is_ps4_store_enabled;
		public NewsfeedItemVersion[] version;
	}
}

namespace WebAPI.Responses {
	public partial class NewsfeedItemResponse {
		public NewsItem post;
	}
}

namespace WebAPI.Responses
{
    public partial class GameSessionCreateResponse
    {
        public string id;
    }
}

namespace WebAPI.Responses
{
    public partial class SessionKeepaliveData
    {
        public int users;
        public int cap;
    }
}

namespace WebAPI.Responses
{
    public partial class SessionUserListEntry
    {
        public string user;
        public int idx;
    }
}
