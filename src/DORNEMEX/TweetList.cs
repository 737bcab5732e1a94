/*
 * Wraps a tweet resource list asset as the runtime data list of tweets.
 */
namespace DORNEMEX
{
    public class TweetList : DataList<TweetResourceList, TweetInfo, ITweetInfo>
    {
        public TweetList(TweetResourceList curl) : base(curl) { }
    }
}
