/*
 * Defines eight fixed spheres, one per CarBlendShape region, each with a center, a radius and a
 * unit crush direction. They are shared statics with readonly fields, so every caller sees the
 * same values. ContainsPoint tests membership by squared distance. GetSphereForShape and
 * ForEachSphere look spheres up by shape, and an unmatched shape yields null.
 */
using UnityEngine;

namespace DORNEMEX.CarManager {
    public class CarBlendCollisionSphere {
        /// <summary>
        /// Arguments are center, radius and crush point. For front, the crush point minus the
        /// center is (0,0,-0.1444), which normalizes to (0,0,-1).
        /// </summary>
        private static CarBlendCollisionSphere rear_right = new CarBlendCollisionSphere(new Vector3(0.96819997f, 0f, -2.3335001f), 0.77849996f, new Vector3(0.8857f, 0f, -2.2851f));
        private static CarBlendCollisionSphere rear_left = new CarBlendCollisionSphere(new Vector3(-0.9568f, 0f, -2.3335001f), 0.77849996f, new Vector3(-0.8894f, 0f, -2.2851f));
        private static CarBlendCollisionSphere rear = new CarBlendCollisionSphere(new Vector3(0f, 0.3f, -2.4534f), 0.8f, new Vector3(0f, 0.3f, -2.0753999f));
        private static CarBlendCollisionSphere left = new CarBlendCollisionSphere(new Vector3(-0.96819997f, 0f, -0.4342f), 1.6144f, new Vector3(-0.9f, 0f, -0.4342f));
        private static CarBlendCollisionSphere right = new CarBlendCollisionSphere(new Vector3(0.96819997f, 0f, -0.4342f), 1.6144f, new Vector3(0.9f, 0f, -0.4342f));
        private static CarBlendCollisionSphere front_right = new CarBlendCollisionSphere(new Vector3(0.96819997f, 0f, 1.477f), 1f, new Vector3(0.9229f, 0f, 1.4433999f));
        private static CarBlendCollisionSphere front_left = new CarBlendCollisionSphere(new Vector3(-0.9568f, 0f, 1.477f), 1f, new Vector3(-0.93230003f, 0f, 1.4433999f));
        private static CarBlendCollisionSphere front = new CarBlendCollisionSphere(new Vector3(0f, 0f, 1.8345f), .85f, new Vector3(0f, 0f, 1.6901f));

        private const float CM = 100;

        public readonly Vector3 center;
        public readonly float radius;
        public readonly Vector3 crush_vector;

        CarBlendCollisionSphere(Vector3 c, float r, Vector3 crush_point) {
            center = c;
            radius = r;
            // Only the direction from center to crush point is kept; its length is discarded.
            crush_vector = (crush_point - center).normalized;
        }

        public bool ContainsPoint(Vector3 p) {
            // Comparing squared distances avoids a square root; points exactly on the surface
            // count as inside.
            return Vector3.SqrMagnitude(p - center) <= radius * radius;
        }

        public static CarBlendCollisionSphere GetSphereForShape(CarBlendShape t){
            switch (t) {
                case CarBlendShape.FRONT: return front;
                case CarBlendShape.FRONT_LEFT: return front_left;
                case CarBlendShape.FRONT_RIGHT: return front_right;
                case CarBlendShape.LEFT: return left;
                case CarBlendShape.RIGHT: return right;
                case CarBlendShape.REAR: return rear;
                case CarBlendShape.REAR_LEFT: return rear_left;
                case CarBlendShape.REAR_RIGHT: return rear_right;
                default: return null;
            }
        }

	/// <summary>
	/// Casts the integers 0 through 7 to CarBlendShape; any of them that is not one of the eight
	/// named shapes reaches func with a null sphere.
	/// </summary>
	public static void ForEachSphere(System.Action<CarBlendShape,CarBlendCollisionSphere> func){
	    for(int i = 0; i < 8; ++i) {
		CarBlendShape t = (CarBlendShape)i;
		func(t, GetSphereForShape(t));
	    }
	}
    }
}
