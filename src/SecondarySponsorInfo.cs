using UnityEngine;
using System;

/// <summary>
/// One CSV row for a secondary sponsor; the names match the sponsor info fields.
/// </summary>
public class SecondarySponsorInfoCSVImportData {
    public string sponsorId;           // must be the same as the sponsor asset's sponsorId
    public string baseName;
    public SponsorChallengeType challengeType;
    public string challengeSprite;
    public string highlightedChallengeSprite;
    public int payOut;
}

[Serializable]
public class SecondarySponsorInfo : ScriptableObject, ISecondarySponsorInfo, ICSVImporter<SecondarySponsorInfoCSVImportData> {
    /// <summary>
    /// The sponsor id is read from this asset, so the id property throws if the asset is not set.
    /// </summary>
    [SerializeField] private SponsorIdAsset m_sponsor_id_asset;	// this is only needed to find the asset btw fragments, the id comes from asset
    [SerializeField] private string m_base_name;
    [SerializeField] private SponsorChallengeInfo m_challenge_info;
    [SerializeField] private int m_pay_out;

	/// <summary>
	/// Accepts every row without copying any field.
	/// </summary>
	public bool ImportFromCSVData(SecondarySponsorInfoCSVImportData csv) {
		return true;
	}

	public string baseName 
	{
        get { return m_base_name; }
    }

    public ISponsorChallengeInfo challengeInfo 
	{
        get { return m_challenge_info; }
    }

    public int payOut 
	{
        get { return m_pay_out; }
    }

	#region ISponsorInfo
	public SponsorId id 
	{
		get { return m_sponsor_id_asset.id; }
	}
	#endregion
}
