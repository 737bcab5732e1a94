/*
 * Asset that holds persona asset warehouse entries. The map property returns the serialized list
 * itself, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MasterPersonaAssetMap : ScriptableObject {

	[SerializeField]
	List<PersonaAssetWarehouseInfo> m_map;

	public List<PersonaAssetWarehouseInfo> map {
		get {
			return m_map;
		}
	}
}
