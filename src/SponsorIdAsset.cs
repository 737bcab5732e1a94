using UnityEngine;

/// <summary>
/// Asset that carries a SponsorId over string values through BaseIdAsset.
/// </summary>
public class SponsorIdAsset : BaseIdAsset<string, SponsorId> 
{
    
}
