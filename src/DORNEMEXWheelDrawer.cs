/*
 * Draws every car's wheels each frame with Graphics.DrawMesh, so nothing persists between frames
 * and LateUpdate must keep redrawing. Cars call AddWheel to get an IGfxWheel handle and push pose,
 * speed, transparency and visibility into it. The drawer walks the per-car lists and renders each
 * wheel's two submeshes on the shared layer.
 */
using System.Collections.Generic;
using DORNEMEX.Types;
using Overlay;
using UnityEngine;

public class WheelGraphicsData
{
	public Mesh mesh;

	public Material[] mats = new Material[2];
}
public class WheelGraphics
{
	public WheelGraphicsData normal = new WheelGraphicsData();

	public WheelGraphicsData speed = new WheelGraphicsData();
}
public class DORNEMEXWheelDrawer : MonoSingleton<DORNEMEXWheelDrawer>
{
	private class GfxWheel : IGfxWheel
	{
		private const float BLUR_SPEED = 30f;

		private const int SUBMESH_0 = 0;

		private const int SUBMESH_1 = 1;

		private const Camera ALL_CAMERAS = null;

		private const bool DRAW_SHADOWS = false;

		private Vector3 m_pos;

		private Quaternion m_rot;

		private bool m_blur;

		private bool m_visible = true;

		private MaterialPropertyBlock m_pblock = new MaterialPropertyBlock();

		private int m_player_viewport;

		private WheelGraphics m_graphics;

		private WheelGraphicsData m_which_graphics;

		public GfxWheel(WheelGraphics gfx, int player_idx)
		{
			m_graphics = gfx;
			m_which_graphics = m_graphics.normal;
			m_player_viewport = OverlayHelper.GetDefaultViewportForPlayer(player_idx);
		}

		/// <summary>
		/// A visible wheel draws into all cameras. A hidden wheel is drawn only in split view, and
		/// only in the other viewport, while the pitbox controller exists and is not playing its
		/// tasks animation for this wheel's viewport.
		/// </summary>
		public void Draw()
		{
			if (m_visible)
			{
				draw_in_camera(null);
				return;
			}
			RaceCameras.RaceCameraPackage instance = BaseMonoSingleton<RaceCameras.RaceCameraPackage, RaceCameras.RaceCameraPackage>.Instance;
			if (instance.GetMode() != RaceCameras.VIEW_MODE.SPLIT)
			{
				return;
			}
			for (int i = 0; i < 2; i++)
			{
				if (m_player_viewport != i && BaseMonoSingleton<DORNEMEXPitboxController, DORNEMEXPitboxController>.isInstantiated && !DORNEMEXPitboxController.IsPlayingTasksAnimation(m_player_viewport))
				{
					draw_in_camera(instance.GetCamera(i));
				}
			}
		}

		private void draw_in_camera(Camera cam)
		{
			Graphics.DrawMesh(m_which_graphics.mesh, m_pos, m_rot, m_which_graphics.mats[0], m_layer, cam, 0, m_pblock, castShadows: false);
			Graphics.DrawMesh(m_which_graphics.mesh, m_pos, m_rot, m_which_graphics.mats[1], m_layer, cam, 1, m_pblock, castShadows: false);
		}

		public void SetPos(Vector3 p)
		{
			m_pos = p;
		}

		public void SetRot(Quaternion q)
		{
			m_rot = q;
		}

		public void SetSpeed(float s)
		{
			// At a speed of 30 or more the speed graphics replace the normal ones, and that choice
			// holds until the next call.
			if (s >= 30f)
			{
				m_which_graphics = m_graphics.speed;
			}
			else
			{
				m_which_graphics = m_graphics.normal;
			}
		}

		public void SetTransparent(bool b)
		{
			// The value is written to this wheel's own property block, so other wheels sharing the
			// material are not affected.
			m_pblock.SetFloat("_EnableClipTransparency", b ? 1f : 0f);
		}

		public void SetVis(bool b)
		{
			m_visible = b;
		}
	}

	public interface IGfxWheel
	{
		void SetPos(Vector3 p);

		void SetRot(Quaternion q);

		void SetSpeed(float s);

		void SetTransparent(bool b);

		void SetVis(bool b);
	}

	private static int m_layer;

	private List<List<GfxWheel>> m_wheels = new List<List<GfxWheel>>(40);

	private void Start()
	{
		m_layer = LayerMask.NameToLayer("CarGfxPrefab");
	}

	private void LateUpdate()
	{
		m_wheels.ForEach(delegate(List<GfxWheel> car)
		{
			car.ForEach(delegate(GfxWheel wheel)
			{
				wheel.Draw();
			});
		});
	}

	/// <summary>
	/// Cars must be added in index order: a new list is created only when car_idx equals the
	/// current count, so a gap would index past the end. Each wheel's viewport comes from its car's
	/// player index.
	/// </summary>
	public IGfxWheel AddWheel(WheelGraphics gfx, int car_idx)
	{
		int player_idx = DORNEMEXGameMaster.GetGlobal().GetPlayerIndex(car_idx);
		GfxWheel gfxWheel = new GfxWheel(gfx, player_idx);
		if (car_idx == m_wheels.Count)
		{
			m_wheels.Add(new List<GfxWheel>(4));
		}
		m_wheels[car_idx].Add(gfxWheel);
		return gfxWheel;
	}

	public static void SetWheelsVisible(bool visible, int car_idx)
	{
		List<GfxWheel> list = BaseMonoSingleton<DORNEMEXWheelDrawer, DORNEMEXWheelDrawer>.Instance.m_wheels[car_idx];
		list.ForEach(delegate(GfxWheel wheel)
		{
			wheel.SetVis(visible);
		});
	}
}
