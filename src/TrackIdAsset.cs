/*
 * String-valued track identifier and the asset type that wraps it.
 */
using System;

[Serializable]
public class TrackId : BaseIdType<string, TrackId>
{
    public TrackId() { }
}

public class TrackIdAsset : BaseIdAsset<string, TrackId>
{
    public TrackIdAsset() { }
}
