/*
 * Holds pitbox meshes with their placement matrices and submits them through Graphics.DrawMesh on
 * the Terrain layer each time Draw is called. With one viewport, each box picks a detail level
 * from its squared distance to camera 0; with more viewports, every box draws at low detail.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.Pitboxes {
	enum DETAIL : int
	{
		HIGH = 0, MED = 1, LOW = 2
	}

	public class DORNEMEXPitboxDrawer {
		private const float SWITCH_DIST_H = 1000;
		private const float SWITCH_DIST_M = 12000; // The closest low detail box is ~10k units away

		private int m_layer = -1;
		private List<GfxPitbox> m_boxes = new List<GfxPitbox>(40);

		private class GfxPitbox {
			private Matrix4x4 m_matrix;
			private PitboxGraphics m_gfx;

			public GfxPitbox(PitboxGraphics gfx, Matrix4x4 m) {
				m_gfx = gfx;
				m_matrix = m;
			}

			public void Draw(int layer, DETAIL detail = DETAIL.HIGH) {
				// DETAIL values 0 to 2 index the LOD chain directly, so the chain needs three
				// entries and mats needs one material per submesh.
				var mesh = m_gfx.lod_chain[(int)detail].mesh;
				var mats = m_gfx.lod_chain[(int)detail].mats;
				for (int submesh = 0; submesh < mesh.subMeshCount; submesh++) {
					Graphics.DrawMesh(mesh, m_matrix, mats[submesh], layer, null, submesh);
				}
			}

			public Vector3 GetPos() {
				// Column 3 of the matrix is its translation, which is the box's world position.
				return m_matrix.GetColumn(3);
			}
		}

		private void get_drawing_layer() {
			// -1 marks the lookup as not yet done, so the name is resolved once and then cached.
			if (m_layer < 0)
				m_layer = LayerMask.NameToLayer("Terrain");
		}

		// Pass the squared distance to not waste time calculating a sqrt
		private DETAIL get_detail_at_distance_sqr(float sqr_dst) {
			// The thresholds are compared to the squared distance as they are: 900 gives HIGH,
			// 5000 gives MED and 20000 gives LOW.
			if (sqr_dst <= SWITCH_DIST_H)
				return DETAIL.HIGH;
			else if (sqr_dst <= SWITCH_DIST_M)
				return DETAIL.MED;
			else
				return DETAIL.LOW;
		}

		public void Draw() {
			get_drawing_layer();

			if (DORNEMEXGameMaster.GetGlobal().GetCurrentViewportCount() == 1) {
				var cam = RaceCameras.RaceCameraPackage.Instance.GetCamera(0);
				for (int i = 0; i < m_boxes.Count; i++) {
					Vector3 cam_to_box = m_boxes[i].GetPos() - cam.transform.position;
					m_boxes[i].Draw(m_layer, get_detail_at_distance_sqr(cam_to_box.sqrMagnitude));
				}
			} else {
				for (int i = 0; i < m_boxes.Count; i++)
					m_boxes[i].Draw(m_layer, DETAIL.LOW);
			}
		}

		public void Clear() {
			m_boxes.Clear();
		}

		public void AddPitbox(PitboxGraphics gfx, Matrix4x4 matrix) {
			if (gfx == null) return;
			var box = new GfxPitbox(gfx, matrix);
			m_boxes.Add(box);
		}
	}
}
