/*
 * Defines one challenge unlock in two forms: a plain row type with public fields for CSV import,
 * and a serialized asset holding the challenge's id, priority, criteria, message and unlock index,
 * all exposed read-only. The challenge unlock manager sorts these assets by priority, highest
 * first. It treats each criterion above zero as a requirement the player must meet.
 */
using System;
using UnityEngine;

/// <summary>
/// Challenge unlock import data.
/// This class defines the CSV import data row item info for challenge unlock lists.
/// </summary>
public class ChallengeUnlockInfoCSVImportData
{
	public int		id;
	public int		priority;
	public int		speedPoints;
	public int		didWin;
	public int		numberOfWins;
	public int		numberOfRaces;
	public int		winsInARow;
	public int		lapTime;
	public int		licenseAcquired;
	public string	message;
	public int		unlockIdx;
}


[System.Serializable]
public class ChallengeUnlockInfo : ScriptableObject, IChallengeUnlockInfo, ICSVImporter<ChallengeUnlockInfoCSVImportData>
{
	[SerializeField]
	private int _id;
	[SerializeField]
	private int _priority;
	/// <summary>
	/// The player's speed points must reach this value. The manager compares numberOfWins and
	/// numberOfRaces against the player's totals across leagues in the same way.
	/// </summary>
	[SerializeField]
	private int _speedPoints;
	[SerializeField]
	private int _didWin;
	[SerializeField]
	private int _numberOfWins;
	[SerializeField]
	private int _numberOfRaces;
	[SerializeField]
	private int _winsInARow;
	[SerializeField]
	private int _lapTime;
	[SerializeField]
	private string _message;
	[SerializeField]
	private int _unlock_idx;

	public bool ImportFromCSVData( ChallengeUnlockInfoCSVImportData csv )
	{
		return true;
	}

	/// <summary>
	/// The manager matches id against the player's unlocked challenge ids, so each challenge is
	/// reported once.
	/// </summary>
	public int		id				{ get { return _id; } }
	public int		priority		{ get { return _priority; } }
	public int		speedPoints		{ get { return _speedPoints; } }
	public int		didWin			{ get { return _didWin;  } }
	public int		numberOfWins	{ get { return _numberOfWins;  } }
	public int		numberOfRaces	{ get { return _numberOfRaces;  } }
	public int		winsInARow		{ get { return _winsInARow;  } }
	public int		lapTime			{ get { return _lapTime;  } }
	public string	message			{ get { return _message;  } }
	public int		unlockIdx		{ get { return _unlock_idx; } }
}
