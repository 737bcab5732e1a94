/*
 * String-valued team identifier with a NONE sentinel, plus the asset type that wraps it.
 */
using System;

[Serializable]
public class TeamId : BaseIdType<string, TeamId>
{
    public TeamId() { }
    TeamId(string val) : base(val) { }

    public static readonly TeamId NONE_TEAM_ID = new TeamId("NONE");
}

public class TeamIdAsset : BaseIdAsset<string, TeamId>
{
    public TeamIdAsset() { }
    
}
