/*
 * Flies the object to and fro along its starting forward axis and turns it 180 degrees about y
 * near each end of the run. The time inside one cycle is tracked in time_in_anim, and both
 * position and yaw are derived from it every frame. Both come from smoothstepped ramps that are
 * clamped outside their windows, and Min picks the active one.
 */
using UnityEngine;

public class BlimpFlying : MonoBehaviour {
	Vector3 starting_pos;
	Vector3 starting_rotation;
	Vector3 starting_forward_vector;
	float time_in_anim;
	[SerializeField]
	float DISTANCE_WE_COVER = 800.0f;
	float TIME_IT_TAKES_TO_ROTATE = 10.0f;
	
	// Use this for initialization
	void Start () {
		starting_pos = transform.position;
		starting_rotation = transform.eulerAngles;
		starting_forward_vector = transform.forward.normalized;
		time_in_anim = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// DISTANCE_WE_COVER also sets the timing as seconds: the default 800 gives a 400-second
		// cycle, 200 seconds out and 200 back.
		float full_back_and_forth_anim = DISTANCE_WE_COVER * 0.5f;
		float half_back_and_forth_anim = full_back_and_forth_anim * 0.5f;
		
		Vector3 new_pos = starting_pos;
		Vector3 new_rotation = starting_rotation;
		
		time_in_anim += Time.deltaTime;
		if (time_in_anim > full_back_and_forth_anim) {
			time_in_anim -= full_back_and_forth_anim;
		}
		
		//Location, flying back and forth our DISTANCE_WE_COVER
		float position_on_forward = interpolate(0.0f, DISTANCE_WE_COVER, 0.0f, half_back_and_forth_anim, time_in_anim);
		float position_on_backward = interpolate(DISTANCE_WE_COVER, 0.0f, half_back_and_forth_anim, full_back_and_forth_anim, time_in_anim);
		// Outside its own half each ramp clamps to 800, so Min selects the active one: at t=100
		// the forward ramp gives 400 and the backward ramp 800.
		new_pos += starting_forward_vector * DORNEMEXMath.Min(position_on_forward, position_on_backward);
		
		transform.position = new_pos;
		
		//Rotation back and forth
		float rotation_time = DORNEMEXMath.Mod(time_in_anim + full_back_and_forth_anim - TIME_IT_TAKES_TO_ROTATE * 0.5f, full_back_and_forth_anim);
		float rotation_on_forward = interpolate(0.0f, 180.0f, half_back_and_forth_anim - TIME_IT_TAKES_TO_ROTATE, half_back_and_forth_anim, rotation_time);
		float rotation_on_backward = interpolate(180.0f, 0.0f, full_back_and_forth_anim - TIME_IT_TAKES_TO_ROTATE, full_back_and_forth_anim, rotation_time);
		new_rotation.y += DORNEMEXMath.Min(rotation_on_forward, rotation_on_backward);
		
		transform.eulerAngles = new_rotation;
	}
	
	/// <summary>
	/// Maps t from [start_t,end_t] to [min,max] with smoothstep easing and clamps outside;
	/// interpolate(0,800,0,200,100) gives 400.
	/// </summary>
	float interpolate(float min, float max, float start_t, float end_t, float t){
		return (max - min) * Mathf.SmoothStep(0.0f, 1.0f, DORNEMEXMath.Bound((t - start_t)/(end_t-start_t), 0.0f, 1.0f)) + min;
	}
}
