/*
 * Defines a hot seat template asset. The id comes from a referenced HotSeatIdAsset, and the
 * required finish position, payout and ranking come from inspector fields. The template returns
 * null for the persona and the team, and HotSeat copies its values while pairing them with a real
 * team and persona. HotSeatInfoCSVImportData is a plain record with id, finish position, payout
 * and ranking fields.
 */
using System;
using UnityEngine;
using DORNEMEX;

public class HotSeatInfoCSVImportData
{
	public string id;
	public int finishPosRequired;
	public int payout;
	public int ranking;
}

[Serializable]
public class HotSeatInfo :  ScriptableObject, IHotSeat, ICSVImporter<HotSeatInfoCSVImportData>
{
	[SerializeField]
	HotSeatIdAsset _id_asset;
	
	[SerializeField]
	int _finish_pos_required;
	
	[SerializeField]
	int _payout;
	
	[SerializeField]
	int _ranking;

	#region ICSVImporter implementation
	public bool ImportFromCSVData(HotSeatInfoCSVImportData csv)
	{
		return true;
	}
	#endregion

	#region IHotSeat implementation
    /// <summary>
    /// Both id and assetId read the same referenced asset, so _id_asset must be assigned in the
    /// inspector.
    /// </summary>
    public HotSeatId id
    {
        get { return _id_asset.id; }
    }

    public HotSeatId assetId
    {
        get { return _id_asset.id; }
    }

	public int finishPosRequired
	{
		get { return _finish_pos_required; }
	}

	public int payout
	{
		get	{ return _payout; }
	}

	public int ranking
	{
		get { return _ranking; }
	}

	/// <summary>
	/// The template carries no persona or team. HotSeat takes these as separate constructor
	/// arguments.
	/// </summary>
	public IPersona personaToReplace
	{
		get { return null; }
	}

	public ITeamInfo team
	{
		get { return null; }
	}
	#endregion
}
