/*
 * Editor-created asset describing one career car number: its id, the number itself, and a
 * full-size and a small sprite for drawing it. All values come from the serialized asset and are
 * exposed read-only.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "New Career Car Number.asset", menuName = "DORNEMEX/CareerCarNumberInfo")]
public class CareerCarNumberInfo : ScriptableObject, ICareerCarNumberInfo, IIdResourceType<CareerCarNumberId> {
	[SerializeField]
    private CareerCarNumberId _id;
	[SerializeField]
	private int _carNumber;
	[SerializeField]
	private Sprite _numTexture;
	[SerializeField]
	private Sprite _numSmallTexture;

	public int carNumber { get { return _carNumber; } }
	public Sprite numTexture { get { return _numTexture; } }
	public Sprite numSmallTexture { get { return _numSmallTexture; } }
	public CareerCarNumberId id { get { return _id; } }
}
