/*
 * Loads tire prefabs and materials from the tire bundle once, then builds wheel and UI-tire
 * visuals from the cached results. LoadAssets has to finish, as reported by isDoneLoading, before
 * the other methods are used, since they read the cached fields directly. The pace car model
 * CarModel.MAX uses its own prefab, tire materials and rim material. Other models use the cup tire
 * and choose a rim material matching the appearance's tireColor. GetWheelGraphics pairs a mesh
 * with materials for both the normal and the speed wheel, finding which submesh slot holds the
 * tire so each material lands in the right index.
 */
using UnityEngine;
using System.Collections;
using System;
using DORNEMEX;
using DORNEMEX.Utility.AssetBundles;

using System.Collections.Generic;

namespace DORNEMEX
{
  namespace CarManager
  {
    public class TireLoader
    {
      /// <summary>
      /// Each name doubles as the asset name loaded from the bundle and follows the
      /// Rim_&lt;color&gt;_Mat pattern that get_rim_mat_name and GetTireColorForCarAppearance rely
      /// on. RIM_MAT_MAX is the count, so new values belong before it.
      /// </summary>
      public enum RIM_MAT_NAMES
      {
        Rim_BlackRed_Mat,
        Rim_BlackYellow_Mat,
        Rim_RedRed_Mat,
        Rim_RedYellow_Mat,
        Rim_WhiteRed_Mat,
        Rim_WhiteWhite_Mat,
        Rim_WhiteYellow_Mat,
        Rim_OrangeOrange_Mat,
        Rim_ChromeChrome_Mat,
        Rim_YellowYellow_Mat,
        Rim_GreenGreen_Mat,

        RIM_MAT_MAX
      }

      private const string TIRE_BUNDLE = "Tires.rab";
      private const string PACECAR_TIRE_PREFAB = "PacecarTire_Prefab";
      private const string TIRE_PREFAB = "Cup_Tire_Prefab.prefab";
      private const string TIRE_UI_PREFAB = "Cup_Tire_HIRES_Prefab.prefab";
      private const string PACECAR_TIRE_LOW_SPEED = "PacecarTire";
      private const string PACECAR_TIRE_HIGH_SPEED = "PacecarTireSpeed";
      private const string PACECAR_RIM = "PacecarRim";
      private const string TIRE_LOW_SPEED = "Tire_Normal";
      private const string TIRE_HIGH_SPEED = "Tire_Speed";

      GameObject m_pacecar_tire;
      GameObject m_tire;
      GameObject m_ui_tire;
      Material m_pacecar_low_speed_mat;
      Material m_pacecar_high_speed_mat;
      Material m_pacecar_rim_mat;
      Material m_low_speed_mat;
      Material m_high_speed_mat;
      /// <summary>
      /// Slot i holds the material for enum value i, sized by the RIM_MAT_MAX count.
      /// </summary>
      Material[] m_rim_mats = new Material[(int)RIM_MAT_NAMES.RIM_MAT_MAX];
      bool m_done_loading = false;

      public TireLoader()
      {
      }

      public IEnumerator LoadAssets()
      {
        // Paired with the PopLoad at the end of this coroutine.
        DORNEMEX.Globals.LoadingIndicator.PushLoad("Tire Loader");
        // The bundle has to finish loading before any asset request against it.
        yield return DORNEMEX.Utility.AssetBundles.AssetBundleManager.LoadBundleAsync(TIRE_BUNDLE);

        AssetBundleRequest ab_req = DORNEMEX.Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<GameObject>(TIRE_BUNDLE, PACECAR_TIRE_PREFAB);
        yield return ab_req;

        m_pacecar_tire = (GameObject)ab_req.asset;

        ab_req = DORNEMEX.Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<Material>(TIRE_BUNDLE, PACECAR_TIRE_LOW_SPEED);
        yield return ab_req;

        m_pacecar_low_speed_mat = (Material)ab_req.asset;

        ab_req = DORNEMEX.Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<Material>(TIRE_BUNDLE, PACECAR_TIRE_HIGH_SPEED);
        yield return ab_req;

        m_pacecar_high_speed_mat = (Material)ab_req.asset;

        ab_req = DORNEMEX.Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<Material>(TIRE_BUNDLE, PACECAR_RIM);
        yield return ab_req;

        m_pacecar_rim_mat = (Material)ab_req.asset;

        ab_req = DORNEMEX.Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<GameObject>(TIRE_BUNDLE, TIRE_PREFAB);
        yield return ab_req;

        m_tire = (GameObject)ab_req.asset;

        ab_req = DORNEMEX.Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<GameObject>(TIRE_BUNDLE, TIRE_UI_PREFAB);
        yield return ab_req;

        m_ui_tire = (GameObject)ab_req.asset;

        ab_req = DORNEMEX.Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<Material>(TIRE_BUNDLE, TIRE_LOW_SPEED);
        yield return ab_req;

        m_low_speed_mat = (Material)ab_req.asset;

        ab_req = DORNEMEX.Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<Material>(TIRE_BUNDLE, TIRE_HIGH_SPEED);
        yield return ab_req;

        m_high_speed_mat = (Material)ab_req.asset;

        // Requests each rim material by its enum name in enum order, which keeps m_rim_mats
        // aligned with RIM_MAT_NAMES.
        for (int i = 0;i < (int)RIM_MAT_NAMES.RIM_MAT_MAX; i++)
        {
          string name = ((RIM_MAT_NAMES)i).ToString();
          ab_req = DORNEMEX.Utility.AssetBundles.AssetBundleManager.GetAssetFromBundleAsync<Material>(TIRE_BUNDLE, name);
          yield return ab_req;
          if (ab_req == null)
            continue;
          m_rim_mats[i] = (Material)ab_req.asset;
        }

        // Every needed asset is held in a field by now, so the bundle is released before loading
        // is flagged done.
        DORNEMEX.Utility.AssetBundles.AssetBundleManager.UnloadBundle(TIRE_BUNDLE);

        m_done_loading = true;

        DORNEMEX.Globals.LoadingIndicator.PopLoad("Tire Loader");
      }

      public bool isDoneLoading()
      {
        return m_done_loading;
      }

      /// <summary>
      /// Names the copy after the appearance id and hands a TextureSwapper the rim material chosen
      /// for that appearance under "Rim_".
      /// </summary>
      public GameObject MakeUITireUsingCarAppearance(CarAppearanceId id)
      {
        ICarAppearance appearance = CarAppearanceManager.GetCarAppearance(id);

        GameObject uiTire = instantiate_ui_tire();
        uiTire.name = "UITire_" + appearance.id.ToString();
        Utility.TextureSwapper swapper = uiTire.AddComponent<Utility.TextureSwapper>();

        swapper.SetMaterial("Rim_", GetRimMatUsingCarAppearance(appearance));

        return uiTire;
      }

      /// <summary>
      /// Builds on MakeUITire(), so this copy keeps the plain "UITire" name. Its rim material comes
      /// straight from the enum slot.
      /// </summary>
      public GameObject MakeUITire(RIM_MAT_NAMES name)
      {
        GameObject uiTire = MakeUITire();

        Utility.TextureSwapper swapper = uiTire.AddComponent<Utility.TextureSwapper>();

        swapper.SetMaterial("Rim_", GetRimMat(name));

        return uiTire;
      }

      public GameObject MakeUITire()
      {
        GameObject uiTire = instantiate_ui_tire();
        uiTire.name = "UITire";

        return uiTire;
      }


      public WheelGraphics GetWheelGraphics(CarAppearanceId id)
      {        
        ICarAppearance appearance = CarAppearanceManager.GetCarAppearance(id);

        WheelGraphics wheelGraphics = new WheelGraphics();

        SubMeshOrder normal_order, speed_order;
        // The normal wheel and the speed wheel share the same rim material; only the tire material
        // differs between them.
        Material custom_rim_mat = GetRimMatUsingCarAppearance(appearance);
        bool is_max = appearance.model == CarModel.MAX;

        wheelGraphics.normal.mesh = get_wheel_normal_mesh(appearance.model, out normal_order);
        // The tire slot index comes from find_submesh_order, so the material follows the mesh's
        // own material order.
        wheelGraphics.normal.mats[normal_order.tire] = is_max ? m_pacecar_low_speed_mat : m_low_speed_mat;
        wheelGraphics.normal.mats[normal_order.rim] = custom_rim_mat;

        wheelGraphics.speed.mesh = get_wheel_speed_mesh(appearance.model, out speed_order);
        wheelGraphics.speed.mats[speed_order.tire] = is_max ? m_pacecar_high_speed_mat : m_high_speed_mat;
        wheelGraphics.speed.mats[speed_order.rim] = custom_rim_mat;

        return wheelGraphics;
      }

      /// <summary>
      /// The pace car always gets its own rim material. For other models the loaded rim materials
      /// are searched by name. For example, tireColor "WhiteRed" finds Rim_WhiteRed_Mat, and a
      /// color with no loaded material gives null.
      /// </summary>
      public Material GetRimMatUsingCarAppearance(ICarAppearance appearance)
      {
        if (appearance.model == CarModel.MAX)
          return m_pacecar_rim_mat;
        Material ret = null;

        string appearance_rim_name = get_rim_mat_name(appearance);

        for (int i = 0; i < m_rim_mats.Length; i++)
        {
          if (m_rim_mats[i].name == appearance_rim_name)
          {
            ret = m_rim_mats[i];
            break;
          }
        }

        return ret;
      }

      public Material GetRimMat(RIM_MAT_NAMES name)
      {
        return m_rim_mats[(int)name];
      }

      /// <summary>
      /// Accepts 0 through RIM_MAT_MAX minus one. RIM_MAT_MAX itself and any other cast integer
      /// fail.
      /// </summary>
      public static bool IsValidRimMat( RIM_MAT_NAMES rm)
      {
        int i = (int)rm;
        return (i >= 0) && (i < (int)RIM_MAT_NAMES.RIM_MAT_MAX);
      }

      /// <summary>
      /// Takes the middle part of the enum name. For example, Rim_BlackRed_Mat splits into Rim,
      /// BlackRed and Mat and returns "BlackRed"; RIM_MAT_MAX would return "MAT".
      /// </summary>
      public static string GetTireColorForCarAppearance(RIM_MAT_NAMES m)
      {
        string[] colors = (System.Enum.GetName(typeof(RIM_MAT_NAMES), m)).ToString().Split('_');
        return colors[1];
      }
      
      //////////////////////////////////////////////////////////////////////////
      // Helpers

      struct SubMeshOrder
      {
        /// <summary>
        /// Indices into a two-slot material array, saying which slot holds the tire material and
        /// which holds the rim.
        /// </summary>
        public int tire;
        public int rim;
      }

      GameObject instantiate_ui_tire()
      {
        // Each call makes a fresh copy of the cached UI prefab at the origin with no rotation.
        return GameObject.Instantiate(m_ui_tire, Vector3.zero, Quaternion.identity) as GameObject;
      }

      private Mesh get_wheel_normal_mesh(CarModel cm, out SubMeshOrder order)
      {
        GameObject tire = cm == CarModel.MAX ? m_pacecar_tire : m_tire;
        // The prefab must have a child named Tire_LOD0. Its sharedMesh is returned, so callers get
        // the mesh asset itself rather than a per-object copy.
        GameObject mesh_obj = tire.transform.Find("Tire_LOD0").gameObject;
        find_submesh_order(mesh_obj, out order);
        return mesh_obj.GetComponent<MeshFilter>().sharedMesh;
      }

      private Mesh get_wheel_speed_mesh(CarModel cm, out SubMeshOrder order)
      {
        GameObject tire = cm == CarModel.MAX ? m_pacecar_tire : m_tire;
        // Same as the normal mesh lookup, but reads the TireSpeed_LOD0 child.
        GameObject mesh_obj = tire.transform.Find("TireSpeed_LOD0").gameObject;
        find_submesh_order(mesh_obj, out order);
        return mesh_obj.GetComponent<MeshFilter>().sharedMesh;
      }

      /// <summary>
      /// Finds the first shared material whose name contains "Tire". If it sits in slot 0, the tire
      /// is 0 and the rim is 1. Any other result, including slot 1 or no match (-1), gives tire 1
      /// and rim 0.
      /// </summary>
      static void find_submesh_order(GameObject o, out SubMeshOrder order)
      {
        MeshRenderer renderer = o.GetComponent<MeshRenderer>();
        int tire_idx = -1;
        for (int i = 0; i < renderer.sharedMaterials.Length; i++)
        {
          if (renderer.sharedMaterials[i].name.Contains("Tire"))
          {
            tire_idx = i;
            break;
          }
        }
        
        if (tire_idx == 0)
        {
          order.rim = 1;
          order.tire = 0;
        }
        else
        {
          order.rim = 0;
          order.tire = 1;
        }
      }

      static string get_rim_mat_name(ICarAppearance appearance)
      {
        // Builds the Rim_<color>_Mat form used by RIM_MAT_NAMES. For example, tireColor
        // "RedYellow" gives Rim_RedYellow_Mat.
        string res = "Rim_" + appearance.tireColor  + "_Mat";
        return res;
      }
    } // class TireLoader
  } // namespace CarManager
} // namespace DORNEMEX
