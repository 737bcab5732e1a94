/*
 * Editor-created asset that describes one league: its names, acronym, logo, league type and the
 * name of the scene that holds its data store. The values are read only through ILeagueInfo, whose
 * explicit properties return the serialized fields unchanged. LeagueManager matches leagues by
 * leagueType and loads dataStoreScene additively.
 */
using UnityEngine;
using DORNEMEX;

[System.Serializable]
[CreateAssetMenu(fileName = "New League Info.asset", menuName = "DORNEMEX/League Info")]
public class LeagueInfo : ScriptableObject, ILeagueInfo
{	
	[SerializeField]
	private string m_fullName;

	[SerializeField]
	private string m_shortName;

	[SerializeField]
	private string m_acronym;

	[SerializeField]
	private Sprite m_logo;

	/// <summary>
	/// Must name a scene that SceneManager can load by name. LeagueManager looks for a
	/// LeagueDataStore on that scene's root objects.
	/// </summary>
	[SerializeField]
	private string m_dataStoreScene;

	[SerializeField]
	private LeagueType m_leagueType;

	string ILeagueInfo.fullName
	{
		get
		{
			return m_fullName;
		}
	}
	
	string ILeagueInfo.shortName
	{
		get
		{
			return m_shortName;
		}
	}
	
	string ILeagueInfo.acronym
	{
		get
		{
			return m_acronym;
		}
	}

	Sprite ILeagueInfo.logo
	{
		get
		{
			return m_logo;
		}
	}

	string ILeagueInfo.dataStoreScene
	{
		get
		{
			return m_dataStoreScene;
		}
	}

	LeagueType ILeagueInfo.leagueType 
	{
		get
		{
			return m_leagueType;
		}
	}
}
