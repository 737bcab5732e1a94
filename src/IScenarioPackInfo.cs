/*
 * Id-keyed pack metadata: display order, name, icon, a sponsored flag and the list of scenario
 * path strings.
 */
using UnityEngine;
using DORNEMEX.UI;
using System.Collections.Generic;

public interface IScenarioPackInfo : IIdResourceType<ScenarioPackId>
{
	int displayOrder
	{
		get;
	}

	string packName
	{
		get;
	}

	Sprite icon
	{
		get;
	}

	bool isSponsored
	{
		get;
	}
	
	List<string> scenarioPaths
	{
		get;
	}
}
