/*
 * A Unity asset, created from the editor menu, that holds the TweetInfo entries of a tweet list.
 */
using UnityEngine;
using System;

namespace DORNEMEX
{
    [Serializable]
    [CreateAssetMenu(fileName = "New Tweet List.asset", menuName = "DORNEMEX/Tweet List")]
    public class TweetResourceList : ResourceList<TweetInfo, ITweetInfo>
    {
    }
}
