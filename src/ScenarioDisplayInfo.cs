/*
 * Serializable scenario display data: order, title bar icon, name, intro message and two video
 * names.
 */
using System;
using UnityEngine;

[Serializable]
public struct ScenarioDisplayInfo
{
	public enum SpriteType : int
	{
		None = 0,
	}

	public int displayOrder;

	public ScenarioDisplayInfo.SpriteType titlebarIconType;

	public string friendlyName;

	public string introductoryMessage;

	public string introVideoName;

	public string rewardVideoName;
}
