/*
 * Shows a rear-view mirror image for the focus car of viewport 0. Start instantiates a camera,
 * parents it to that car at an offset turned 180 degrees, and hooks global camera callbacks. Three
 * inputs decide visibility: overlay permission from StartTransition, the user's toggle, and the
 * camera type polled each Update. update_vis applies them to the camera, the RawImage and the
 * frame. While the rear camera renders, tracked lights lose their shadows and the car's meshes are
 * hidden, then both are restored after rendering.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RearViewMirror : VisualComponent {
    public GameObject mirror_frame;
    public Camera rear_view_mirror_prefab;

    private const int VIEWPORT_IDX = 0;

    public Vector3 camera_offset = new Vector3(0.1f, 0.5f, -1.3f);
    public float far_clip_plane = 300.0f;
    public float near_clip_plane = 0.3f;
    public float fov = 30.0f;

    private Camera m_rear_cam_obj = null;
    private RawImage m_image = null;
    private MeshRenderer[] m_car_graphics = null;

    private PhysType.CameraTypeEnum m_focus_cam_type;

	private bool m_mirror_is_permitted = false;
	private bool m_user_wants_mirror;

	private Dictionary<Light, LightShadows> m_orig_light_shadows = null;
	private List<Light> m_lights = null;
	private enum CAM_MODE {
		DEFAULT,
		REARVIEW,
	}

	/// <summary>
	/// Returns every MeshRenderer under the first direct child that has its own MeshRenderer,
	/// ignoring later children. Returns null if no child has one.
	/// </summary>
	private static MeshRenderer[] get_meshrenderers_for_car(int car_idx) {
		GameObject car_inst = DORNEMEXPhysXProvider.GetGlobal().GetCarGameObject(car_idx);
		for (int ii = 0; ii < car_inst.transform.childCount; ++ii) {

			GameObject go = car_inst.transform.GetChild(ii).gameObject;
			if (go.GetComponent<MeshRenderer>() == null) {
				continue;
			}
			return go.GetComponentsInChildren<MeshRenderer>();
		}
		return null;
	}

    public override System.Collections.IEnumerator StartTransition(Overlay.Vis v, Overlay.TransitionType tt) {
        if (!gameObject.activeSelf) {
            yield break;
        }

		// Permitted only for Vis.On; any other visibility withdraws permission.
		m_mirror_is_permitted = (v == Overlay.Vis.On);
		update_vis();
		yield break;
    }

	private void Start() {
	      	int car_idx = DORNEMEXGameMaster.GetGlobal().GetFocusCar(VIEWPORT_IDX);
		m_car_graphics = get_meshrenderers_for_car(car_idx);

		m_rear_cam_obj = Instantiate<Camera>(rear_view_mirror_prefab);
		m_rear_cam_obj.farClipPlane = far_clip_plane;
		m_rear_cam_obj.nearClipPlane = near_clip_plane;
		m_rear_cam_obj.fieldOfView = fov;

		// Parenting to the car keeps the mirror camera moving with it, and the 180-degree yaw
		// below turns it to face backward.
		m_rear_cam_obj.gameObject.transform.SetParent (DORNEMEXPhysXProvider.GetGlobal ().GetCarGameObject (car_idx).transform);
		m_rear_cam_obj.gameObject.transform.localPosition = camera_offset;
		m_rear_cam_obj.gameObject.transform.localRotation = Quaternion.identity;

		m_rear_cam_obj.gameObject.transform.Rotate (new Vector3 (0, 180.0f, 0));

		m_image = GetComponent<RawImage>();
		// The image and frame stay hidden until update_vis decides to show them.
		m_image.enabled = false;

		mirror_frame.SetActive(false);

		init_orig_light_shadows();

		// These static events fire for every camera, so each handler filters for the rear camera.
		// OnDestroy unsubscribes them.
		Camera.onPreCull += on_pre_cull;
		Camera.onPostRender += on_post_render;

		// Re-captures the light list and original shadow settings when the time-of-day toggle
		// reports it is initialized.
		TimeOfDayToggle.GetGlobal().Initialized += init_orig_light_shadows;
	}

	private void update_vis() {
		// In first person the image is never shown, yet the rear camera is still enabled.
		bool is_valid_cam_type = (m_focus_cam_type != PhysType.CameraTypeEnum.CAMERA_FIRST);

		//we never want to show when the mirror isn't fully on, or when the user wants it off
		bool show = ((m_user_wants_mirror) && m_mirror_is_permitted && is_valid_cam_type);

		//we want the rear view camera when (show) OR (is_first_person)
		m_rear_cam_obj.enabled = (show || m_focus_cam_type == PhysType.CameraTypeEnum.CAMERA_FIRST);

		//we never want show to be true outside of fully on
		m_image.enabled = show;

		mirror_frame.SetActive(show);
	}

	public void ToggleMirror() {
		if (!gameObject.activeSelf) {
			return;
		}
		m_user_wants_mirror = !m_user_wants_mirror;
		update_vis();
	}

	private void OnDestroy() {
		Camera.onPreCull -= on_pre_cull;
		Camera.onPostRender -= on_post_render;

		// Frees the GPU memory behind the rear camera's render texture, if it has one.
		if (m_rear_cam_obj.targetTexture != null) {
			m_rear_cam_obj.targetTexture.Release();
		}
	}

	private void on_pre_cull(Camera c) {
		if (c != m_rear_cam_obj) {
			// only if this is the rear cam, should we modify lighting quality
			return;
		}
		set_render_quality(CAM_MODE.REARVIEW);
	}
	private void on_post_render(Camera c) {
		if (c != m_rear_cam_obj) {
			return;
		}
		set_render_quality(CAM_MODE.DEFAULT);
	}
	/// <summary>
	/// REARVIEW turns off shadows on tracked lights and disables the car renderers; DEFAULT
	/// restores each light's stored shadow type and re-enables the renderers. Destroyed lights and
	/// renderers compare equal to null and are skipped.
	/// </summary>
	private void set_render_quality(CAM_MODE mode) {
		if (m_lights != null && m_orig_light_shadows != null) {
			for (int ii = 0; ii < m_lights.Count; ++ii) {
				if (m_lights[ii] != null && m_orig_light_shadows.ContainsKey(m_lights[ii])) {
					m_lights[ii].shadows = (mode == CAM_MODE.REARVIEW) ? LightShadows.None : m_orig_light_shadows[m_lights[ii]];
				}
			}
		}
		if (m_car_graphics != null) {
			for (int ii = 0; ii < m_car_graphics.Length; ++ii) {
				if (m_car_graphics[ii] != null) {
					m_car_graphics[ii].enabled = (mode != CAM_MODE.REARVIEW);
				}
			}
		}
	}

	private void update_camera_view_permission() {
		PhysType.CameraTypeEnum my_cam_type = DORNEMEXGameMaster.GetGlobal().GetCameraType(VIEWPORT_IDX);
		// update_vis runs only when the camera type changes, not on every frame.
		if (m_focus_cam_type == my_cam_type) {
			return;
		}
		m_focus_cam_type = my_cam_type;
		update_vis();
	}
	/// <summary>
	/// Rebuilds the list from scratch and keeps only lights that cast shadows at capture time,
	/// together with their shadow type for later restoring.
	/// </summary>
	private void init_orig_light_shadows() {
		m_lights = new List<Light>();
		m_orig_light_shadows = new Dictionary<Light, LightShadows>();
		Light[] arr = (Light[])(FindObjectsOfType(typeof(Light)));
		foreach (Light light in arr) {
			if (light.shadows != LightShadows.None) {
				m_lights.Add(light);
				m_orig_light_shadows.Add(light, light.shadows);
			}
		}
	}

	private void Update() {
		update_camera_view_permission();
	}
}
