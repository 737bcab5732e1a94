/*
 * Loads war wagon prefabs and materials from the pit scene bundle once, then builds per-car pitbox
 * graphics from them. Start runs as a coroutine: it raises a loading indicator and registers
 * itself as a race message restrictor. It then fetches three prefabs and three base and logo
 * material pairs. Only after that does it mark itself loaded, publish its factory to
 * DORNEMEXProviderManager and drop the indicator, so MessagesAreAllowed returns false until then.
 * Each car index is resolved through its appearance to a model slot, which picks the prefab and
 * material templates; textures come from the same appearance.
 */
using UnityEngine;
using System.Collections;

using System;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.TrackSupport;
using DORNEMEX.CarManager;

namespace DORNEMEX.Pitboxes
{
    public class PitboxLoader : MonoSingleton<PitboxLoader>, IMGIRaceMessageRelayRestrictor {
        private const string BUNDLE_NAME = "pitscene.rab";
        private const string WAR_WAGON_NAME = "WarWagon_0";
        private const string WAR_WAGON_MAT_NAME = "MAT_WarWagon_Generic_0";
        private const string WAR_WAGON_LOGO_MAT_NAME = "MAT_WarWagon_Generic_Logo_0";

        /// <summary>
        /// Set only at the end of Start and cleared in OnDestroy; it is the sole input to
        /// MessagesAreAllowed.
        /// </summary>
        private bool m_is_loaded;

        /// <summary>
        /// These three arrays are indexed by the MODEL value cast to int; slot 0 holds the asset
        /// with suffix 1, slot 2 the one with suffix 3.
        /// </summary>
        private Material[] m_base_materials = new Material[3];
        private Material[] m_logo_materials = new Material[3];
        private GameObject[] m_prefabs = new GameObject[3];

        private struct DriverTextures {
            public Texture primary;
            public Texture logo;
            public DriverTextures(Texture _primary, Texture _logo){
                primary = _primary;
                logo = _logo;
            }
        }

        public IPitboxGraphicalObjectCreator make_pit_goc()
        {
            return new PitboxGraphicalObjectCreator();
        }

        private IEnumerator Start()
        {
            Globals.LoadingIndicator.PushLoad("PitBoxLoader"); // pop on load complete
            // Registered before the first yield, so the relayer sees MessagesAreAllowed as false
            // for the whole load.
            DORNEMEXRaceMessageRelayer.TryAddRestrictor(this);

            yield return AssetBundleManager.LoadBundleAsync(BUNDLE_NAME);

            AssetBundleRequest ab_req = null;

            for(int wagon_idx = 0; wagon_idx < 3; ++wagon_idx) {
                string postfix = (wagon_idx+1).ToString();
                // For wagon_idx 0 the name is WarWagon_0 plus "1", giving WarWagon_01; a missing
                // or wrongly typed asset leaves the slot null through the as cast.
                ab_req = AssetBundleManager.GetAssetFromBundleAsync<GameObject>(BUNDLE_NAME, WAR_WAGON_NAME+postfix);
                yield return ab_req;
                m_prefabs[wagon_idx] = ab_req.asset as GameObject;
            }

            for(int mat_idx = 0; mat_idx < 3; ++mat_idx) {
                string postfix = (mat_idx+1).ToString();

                ab_req = AssetBundleManager.GetAssetFromBundleAsync<Material>(BUNDLE_NAME, WAR_WAGON_MAT_NAME+postfix);
                yield return ab_req;
                m_base_materials[mat_idx] = ab_req.asset as Material;

                ab_req = AssetBundleManager.GetAssetFromBundleAsync<Material>(BUNDLE_NAME, WAR_WAGON_LOGO_MAT_NAME+postfix);
                yield return ab_req;
                m_logo_materials[mat_idx] = ab_req.asset as Material;
            }

            // Reached only after all nine assets have been awaited and stored in the fields.
            AssetBundleManager.UnloadBundle(BUNDLE_NAME);

            m_is_loaded = true;
            // The factory is published only once every slot is filled.
            DORNEMEXProviderManager.make_pit_goc = this.make_pit_goc;
            Globals.LoadingIndicator.PopLoad("PitBoxLoader");
        }

        protected override void OnDestroy()
        {
            m_base_materials = null;
            m_logo_materials = null;
            m_prefabs = null;
            m_is_loaded = false;
            base.OnDestroy();
        }

        /// <summary>
        /// Builds three LOD entries from the car's prefab, one for each DETAIL value 0 to 2; every
        /// call makes fresh material copies for each paint or logo slot in each LOD.
        /// </summary>
        public PitboxGraphics GetPitboxGraphics( int car_idx ) {
            PitboxGraphics wagon = new PitboxGraphics();
            GameObject o = get_prefab_for_driver( car_idx );
            wagon.lod_chain = new PitboxLOD[3];

            for(int i = 0; i < 3; ++i) {
                PitboxLOD current = new PitboxLOD();

                current.mesh = get_warwagon_mesh(o, (DETAIL)i);
                current.mats = make_material_array(o, (DETAIL)i, car_idx);

                wagon.lod_chain[i] = current;
            }
            return wagon;
        }

        public Texture GetPrimaryTexture(int car_idx) {
            var appearance = get_car_appearance(car_idx);
            return appearance.warWagonPrimary;
        }

        private Texture get_logo_texture(int car_idx) {
            var appearance = get_car_appearance(car_idx);
            return appearance.warWagonLogo;
        }

        private Material[] make_material_array(GameObject o, DETAIL detail, int car_idx) {
            MeshRenderer renderer = null;
            // GetComponentsInChildren also searches the root and deeper descendants; if several
            // renderer names contain the detail name, the last one found wins, whereas
            // get_warwagon_mesh takes the first matching direct child.
            var renderers = o.GetComponentsInChildren<MeshRenderer>();
            for( int i = 0; i < renderers.Length; ++i ) {
                if (renderers[i].name.Contains(detail.ToString())) {
                    renderer = renderers[i];
                }
            }

            int num_materials = renderer.sharedMaterials.Length;
            Material[] materials = new Material[num_materials];

            for(int i = 0; i < num_materials; ++i) {
                var name = renderer.sharedMaterials[i].name;
                // A logo name such as MAT_WarWagon_Generic_Logo_01 does not contain
                // MAT_WarWagon_Generic_0, because Logo_ follows Generic_, so logo slots are not
                // taken as paint slots. Any other material is reused as the shared instance.
                if(name.Contains(WAR_WAGON_MAT_NAME)) {
                    materials[i] = make_paintjob_material( car_idx );
                } else if(name.Contains(WAR_WAGON_LOGO_MAT_NAME)) {
                    materials[i] = make_logo_material( car_idx );
                } else {
                    materials[i] = renderer.sharedMaterials[i];
                }
            }
            return materials;
        }

        private Mesh get_warwagon_mesh(GameObject obj, DETAIL detail) {
            for(int i=0; i<obj.transform.childCount; i++) {
                var child = obj.transform.GetChild(i).gameObject;
                if(child.name.Contains(detail.ToString())) {
                    var mesh_filter = child.GetComponent<MeshFilter>();
                    return mesh_filter.sharedMesh;
                }
            }
            return null;
        }

        private Material make_logo_material( int car_idx ) {
            Material material = null;
            var appearance = get_car_appearance(car_idx);
            var model = get_model(appearance.model);
            material = m_logo_materials[(int)model];

            // Instantiate copies the template, so setting mainTexture leaves the shared material
            // in m_logo_materials unchanged.
            var mat = UnityEngine.Object.Instantiate(material);
            var texture = get_logo_texture( car_idx );
            mat.mainTexture = texture;
            return mat;
        }

        private GameObject get_prefab_for_driver( int car_idx ) {
            var appearance = get_car_appearance(car_idx);
            var model = get_model(appearance.model);
            return m_prefabs[(int)model];
        }

        private Material make_paintjob_material( int car_idx ) {
            Material material = null;
            var appearance = get_car_appearance(car_idx);
            var model = get_model(appearance.model);
            material = m_base_materials[(int)model];

            var mat = UnityEngine.Object.Instantiate(material);
            var texture = GetPrimaryTexture( car_idx );
            mat.mainTexture = texture;
            return mat;
        }

        /// <summary>
        /// Maps the appearance's CarModel to the local MODEL slot; any other value yields
        /// MODEL.MAX.
        /// </summary>
        private MODEL get_model(CarModel model) {
            switch(model) {
                case CarModel.FORD: return MODEL.FORD;
                case CarModel.CHEVY: return MODEL.CHEVY;
                case CarModel.TOYOTA: return MODEL.TOYOTA;
            }
            return MODEL.MAX;
        }

        bool IMGIRaceMessageRelayRestrictor.MessagesAreAllowed()
        {
            return is_sane();
        }

        private bool is_sane() {
            return m_is_loaded;
        }

        /// <summary>
        /// Goes from car index to the global car list entry, reads its passport appearance id, and
        /// resolves that id through CarAppearanceManager; every texture and model lookup here runs
        /// through it.
        /// </summary>
        private static ICarAppearance get_car_appearance(int car_idx) {
            var id = CarList.GetGlobal()[car_idx].passport.appearance_id;
            return CarAppearanceManager.GetCarAppearance(id);
        }
    } // end class PitboxLoader
} // end namespace DORNEMEX.Pitboxes
