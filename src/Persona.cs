/*
 * Driver persona asset. It holds a serialized identity, names, hometown, the car number in both
 * text and integer form, AI skill ratings and an optional reference set, all exposed as read-only
 * IPersona properties. PersonaInfoCSVImportData declares CSV fields that match these values.
 * AISkill groups the ratings for each track type together with a chase weight. SortByLastName
 * supplies an ordering for persona lists.
 */
using UnityEngine;

public class PersonaInfoCSVImportData {
	public string id;
	public string first_name;
	public string last_name;
	public string home_town;
	public string twitter_handle;
	public string car_number;
	public int super_speedway_rating;
	public int speedway_rating;
	public int roadcourse_rating;
	public int shortcourse_rating;
	public int chase_weight;
}

[System.Serializable]
public class Persona : ScriptableObject, IPersona, ICSVImporter<PersonaInfoCSVImportData>, IIdResourceType<PersonaId> {
	[SerializeField]
	private PersonaIdAsset _id_asset;

	[SerializeField]
	private string _full_name;
	
	[SerializeField]
	private string _first_name;
	
	[SerializeField]
	private string _last_name;
	
	[SerializeField]
	private string _home_town;
	
	[SerializeField]
	private string _twitter_handle;
	
	/// <summary>
	/// Kept apart from _car_number. Neither is derived from the other, so the two can differ.
	/// </summary>
	[SerializeField]
	private string _car_number_string;
	
	[SerializeField]
	private int _car_number;
    
    [SerializeField]
    private DORNEMEX.PersonaData.PersonaRefs _refs;

	[SerializeField]
	private AISkill _ai_skill;

	public bool ImportFromCSVData(PersonaInfoCSVImportData csv) {
		return true;
	}

    /// <summary>
    /// id and assetId both read _id_asset.id, so they always return the same value.
    /// </summary>
    public PersonaId id 
    {
        get
        {
            return _id_asset.id;
        }
    }

    public PersonaId assetId 
    {
        get
        {
            return _id_asset.id;
        }
    }

    public string driverName 
    {
        get
        {
            return _full_name;
        }
    }

    public string firstName
    {
        get
        {
            return _first_name;
        }
    }

    public string lastName
    {
        get
        {
            return _last_name;
        }
    }

    public string twitterHandle
    {
        get
        {
            return _twitter_handle;
        }
    }

    /// <summary>
    /// A persona asset always reports that it is not a verified player.
    /// </summary>
    public bool isVerifiedPlayer
    {
        get
        {
            return false;
        }
    }

    public string homeTown
    {
        get
        {
            return _home_town;
        }
    }

    public int carNumber
    {
        get
        {
            return _car_number;
        }
    }

    public string carNumberString
    {
        get
        {
            return _car_number_string;
        }
    }

    public AISkill aiSkill
    {
        get 
        {
            return _ai_skill;
        }
    }

    /// <summary>
    /// Returns null when no reference set is assigned, and otherwise whatever that set holds.
    /// </summary>
    public IDriverVictoryInfo driverVictoryInfo
    {
        get 
        {
            if(_refs == null)
            {
                return null;
            }

            return _refs.driverVictoryInfo;
        }
    }

	/// <summary>
	/// Compares last names with string.Compare and falls back to first names only on a tie. For
	/// example, Smith Al sorts before Smith Bo, and a null name sorts before any string. Its
	/// signature fits a Comparison&lt;IPersona&gt; for List.Sort.
	/// </summary>
	public static int SortByLastName(IPersona a, IPersona b) {
		int retval = string.Compare(a.lastName, b.lastName);

		if (retval != 0) {
			return retval;
		} else {
			return string.Compare(a.firstName, b.firstName);
		}
	}
}

/// <summary>
/// Serializable group of ratings whose values are set only by the constructor or by serialization,
/// and which is read through the getters.
/// </summary>
[System.Serializable]
public class AISkill {
	[SerializeField]
	private int _super_speedway_rating;

	[SerializeField]
	private int _speedway_rating;

	[SerializeField]
	private int _roadcourse_rating;

	[SerializeField]
	private int _shortcourse_rating;

	[SerializeField]
	private int _chase_weight;

	public AISkill(int super_speedway_rating, int speedway_rating, int roadcourse_rating, int shortcourse_rating, int chase_weight){
		_super_speedway_rating = super_speedway_rating;
		_speedway_rating = speedway_rating;
		_roadcourse_rating = roadcourse_rating;
		_shortcourse_rating = shortcourse_rating;
		_chase_weight = chase_weight;
	}

	public int superSpeedwayRating {
		get {
			return _super_speedway_rating;
		}
	}

	public int speedwayRating {
		get {
			return _speedway_rating;
		}
	}

	public int roadcourseRating {
		get {
			return _roadcourse_rating;
		}
	}

	public int shortcourseRating {
		get {
			return _shortcourse_rating;
		}
	}

	public int chaseWeight{
		get {
			return _chase_weight;
		}
	}
}
