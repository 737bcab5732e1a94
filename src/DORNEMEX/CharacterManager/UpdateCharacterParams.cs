/*
 * Groups a character's state, its material manager and its head, hair, body and hat objects for
 * passing together.
 */
using UnityEngine;
using DORNEMEX.Utility;

namespace DORNEMEX.CharacterManager
{
	public class UpdateCharacterParams
	{
		public CharacterState characterState;
		public MaterialManager<SkinnedMeshRenderer> materialManager;
		public GameObject head;
		public GameObject[] hair;
		public GameObject body;
		public GameObject hat;
	}
}
