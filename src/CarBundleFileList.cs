/*
 * Asset listing a car bundle's file names, which CarLoader matches by suffix.
 */
using UnityEngine;

[System.Serializable]
public class CarBundleFileList : ScriptableObject
{
	public string [] Files;
}
