/*
 * Serializable bundle and scene names; TrackInfo keeps one for day and one for night.
 */
using System;

namespace DORNEMEX.TrackData
{
    [Serializable]
    public class TrackAssetInfo
    {
        public string assetBundle;
        public string sceneName;
    }
}
