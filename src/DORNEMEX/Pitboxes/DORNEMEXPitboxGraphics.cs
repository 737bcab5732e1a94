/*
 * Holds mesh-and-material level-of-detail data for pit boxes, plus a placeholder creator whose
 * driver texture and pitbox graphics lookups return null for every car.
 */
namespace DORNEMEX.Pitboxes {
	public class PitboxLOD {
		public UnityEngine.Mesh				mesh;
		public UnityEngine.Material[]		mats;
	}

	public class PitboxGraphics {
		public PitboxLOD[]					lod_chain;
	}

	class PlaceholderPitboxGraphicalObjectCreator : IPitboxGraphicalObjectCreator {
		UnityEngine.Texture IPitboxGraphicalObjectCreator .GetDriverTexture(int car_idx) {
			return null;
		}

		PitboxGraphics IPitboxGraphicalObjectCreator .GetPitboxGraphics(int car_idx) {
			return null;
		}
	}
}
