using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX.CarManager
{
    /// <summary>
    /// Blends the car mesh to simulate damage.
    /// </summary>
    public class CarBlender : MonoBehaviour
    {
        // This is a private, inner class that is attached to the Rigidbody. We
        // need to do this because getting collion callbacks
        // require an object with a rigidbody attached, which the client
        // performance version does not have.
        private class CarBlenderCollisionListener : MonoBehaviour
        {
            private CarBlender m_listener;

            public void SetListener(CarBlender listener) { m_listener = listener; }

            /// <summary>
            /// Runs each physics step on the rigidbody object so the blender always has the current
            /// world-to-local matrix for mapping contact points into car space.
            /// </summary>
            private void FixedUpdate()
            {
                m_listener.set_matrix(transform.worldToLocalMatrix);
            }

            private void OnCollisionEnter(Collision c)
            {
                m_listener.notify_collision(c);
            }
        }

        /// <summary>
        /// Length of each blend array; it must match the shader float arrays and the ReplayBlends
        /// byte arrays, which copy exactly this many entries.
        /// </summary>
        private const int BLEND_CNT = 14;
        /// <summary>
        /// Slots 0 to 2 hold the LOD0, LOD1 and LOD2 renderers and slot 3 holds the shadow
        /// renderer, as filled in by get_renderers.
        /// </summary>
        private const int RENDERER_CNT = 4;
        /// <summary>
        /// Caps how many contacts from one collision are turned into damage, bounding the work done
        /// per impact.
        /// </summary>
        private const int CONTACT_MAX = 16;
        private const float MIN_FORCE = 100.0f;
        private const float LIGHT_DMG_MAX = 5000.0f;
        private const float MEDIUM_DMG_MAX = 18500.0f;
        private const float HEAVY_DMG_MAX = 28000.0f;

        private const int REPLAY_STATE_MAX = 4096;

        private static PhysType.DamageMode m_damage_mode;

        // Replay stuff
        private DORNEMEXReplayStateHandler<ReplayBlends> m_replay_handler;
        private ReplayBlends m_last_replay_blend;

        private Rigidbody m_rbody;
        private Transform m_phys_xform;
        private PropertyBlockHandler[] m_pbs = new PropertyBlockHandler[RENDERER_CNT];
        /// <summary>
        /// Indexed first by CarDamageLevel and then by CarBlendShape, so there is one blend array
        /// per damage level that the shader reads.
        /// </summary>
        private float[][] m_blends = new float[][] { new float[BLEND_CNT], new float[BLEND_CNT], new float[BLEND_CNT] };
        private Matrix4x4 m_world_to_local_matrix = Matrix4x4.identity;

        private float m_flaps;
        private bool m_is_replay;
        private bool m_is_race;

        private const float FLAP_MIN = 6.0f; // m/s
        private const float FLAP_MAX = 30.0f;
        private bool m_flaps_engaged;

        private bool m_got_renderers;
        private bool m_should_push_blends;

        public static void SetDamageMode(PhysType.DamageMode dm) { m_damage_mode = dm; }
        /// <summary>
        /// Blend the car from transparent to opaque.
        /// </summary>
        public void SetTransparent(bool b)
        {
            // Set for each material that the blender pushes blend states to.
            for (int i = 0; i < RENDERER_CNT; ++i)
            {
                // Assumes every slot in m_pbs is filled; the array stays null until get_renderers
                // has run and found all four renderers.
                m_pbs[i].pblock.SetFloat("_EnableClipTransparency", b ? 1.0f : 0.0f);
                m_pbs[i].Apply();
            }
        }

        /// <summary>
        /// Reset all blends to zero.
        /// </summary>
        public void ResetBlends()
        {
            for (int i = 0; i < m_blends.Length; ++i)
            {
                for (int j = 0; j < m_blends[i].Length; ++j)
                {
                    m_blends[i][j] = 0.0f;
                }
            }

            // After the reset, the pit box mirror shape is reapplied from the track setting, so it
            // never reads as damage.
            float f = DORNEMEXOptionsHub.GetGlobal().GetEventInfo().track.mirrorPitBoxes ? 1.0f : 0.0f;
            m_blends[(int)CarDamageLevel.NORMAL][(int)CarBlendShape.PIT_BOX_MIRROR] = f;

            m_should_push_blends = true;
        }

        /// <summary>
        /// Copy the blend state from another blender into this blender.
        /// </summary>
        public void CopyBlendsFrom(CarBlender src)
        {
            for (int i = 0; i < m_blends.Length; ++i)
            {
                for (int j = 0; j < m_blends[i].Length; ++j)
                {
                    m_blends[i][j] = src.m_blends[i][j];
                }
            }

            m_should_push_blends = true;
        }

        /// <summary>
        /// Set the blend state manually. Useful if the hero car has
        /// a body that doesn't correctly line up with the physics
        /// collision spheres.
        /// </summary>
        public void OverrideBlends(CarDamageLevel damage, float[] blends)
        {
            // Copies only the shapes below SHADOW, so the array passed in must hold at least that
            // many entries.
            for (int i = 0; i < (int)CarBlendShape.SHADOW; ++i)
            {
                m_blends[(int)damage][i] = blends[i];
            }

            m_should_push_blends = true;
        }

        /// <summary>
        /// Force the blender to set the given ComputeBuffer as a named buffer
        /// in the shader. This would generally be used for buffer data that is
        /// static. If the buffer's data is dynamic, or the name of the buffer
        /// is different per mesh, then the named buffer must be set ahead of
        /// time in the custom blender shaders. E.g., If I call this method
        /// with "_RM0Phases" and have two meshes and two ComputeBuffers, these
        /// two meshes need to have a static buffer called "_RM0Phases" in their
        /// blender shader.
        /// </summary>
        public void SetBuffer(string LOD, string buffer_name, ComputeBuffer cbuf, string delta_name)
        {
            // Renderers are looked up lazily, here or on the first push of blend states.
            if (m_got_renderers == false) { get_renderers(); }

            // Which renderer gets this named ComputeBuffer?
            foreach (PropertyBlockHandler pbh in m_pbs)
            {
                // Matching ignores case, so "lod1" and "LOD1" pick the same renderer.
                string rend_name = pbh.renderer.name.ToUpper();
                string lod_str = LOD.ToUpper();
                if (rend_name.Contains(lod_str))
                {
                    pbh.pblock.SetBuffer(buffer_name, cbuf);
                }
            }
        }

        private void Start()
        {
            // Without a parent rigidbody there are no collision callbacks, flaps, replay handler
            // or event subscriptions, and the blends are never reset.
            m_rbody = GetComponentInParent<Rigidbody>();
            if(m_rbody != null)
            {
                // Register for collisions.
                CarBlenderCollisionListener listener = m_rbody.gameObject.AddComponent<CarBlenderCollisionListener>();
                listener.SetListener(this);

                // Need this for the flaps.
                m_phys_xform = m_rbody.gameObject.transform;

                DORNEMEXGameMaster.GetGlobal().RestartNewRaceModeEvent += cb_restart_new_race_mode;
                DORNEMEXReplayController.GetGlobal().StatusListener += cb_replay_status_listener;
                // The replay handler exists only when there is a rigidbody; push_blend_states
                // checks it for null before recording.
                m_replay_handler = new DORNEMEXReplayStateHandler<ReplayBlends>(REPLAY_STATE_MAX, cb_replay_updater);
                ResetBlends();
            }
        }

        private void FixedUpdate()
        {
            // During playback the blends come only from cb_replay_updater, so live flaps and
            // damage are not pushed here.
            if(m_is_replay) { return; }

            if(m_rbody != null)
            {
                do_flaps();
            }

            push_blend_states();
        }

        // Set by the collision listener before Start() is called. Also receives updates
        // from the listener.
        private void set_matrix(Matrix4x4 matrix)
        {
            m_world_to_local_matrix = matrix;
        }

        private void get_renderers()
        {
            MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mr in renderers)
            {
                // Names are tested in this order, so a renderer whose name contains two of these
                // tokens goes to the first slot that matches.
                if (mr.name.Contains("LOD0"))
                {
                    PropertyBlockHandler pbh = new PropertyBlockHandler();
                    pbh.renderer = mr;
                    pbh.pblock = new MaterialPropertyBlock();
                    m_pbs[0] = pbh;
                }
                else if (mr.name.Contains("LOD1"))
                {
                    PropertyBlockHandler pbh = new PropertyBlockHandler();
                    pbh.renderer = mr;
                    pbh.pblock = new MaterialPropertyBlock();
                    m_pbs[1] = pbh;
                }
                else if (mr.name.Contains("LOD2"))
                {
                    PropertyBlockHandler pbh = new PropertyBlockHandler();
                    pbh.renderer = mr;
                    pbh.pblock = new MaterialPropertyBlock();
                    m_pbs[2] = pbh;
                }
                else if (mr.name.Contains("Shadow"))
                {
                    PropertyBlockHandler pbh = new PropertyBlockHandler();
                    pbh.renderer = mr;
                    pbh.pblock = new MaterialPropertyBlock();
                    m_pbs[3] = pbh;
                }
            }

            m_got_renderers = true;
        }

        private void do_flaps()
        {
            if(m_is_replay) { return; }

            // Calculate flap amount.
            if (m_rbody.velocity.sqrMagnitude >= FLAP_MIN * FLAP_MIN)
            {
                // Only backward motion opens the flaps. At -20 m/s along forward the value is 40
                // after doubling, then (40-6)/(30-6) clamps to 1; any forward speed clamps to 0.
                m_flaps = Vector3.Dot(m_rbody.velocity, m_phys_xform.forward);
                m_flaps *= -2.0f; // deliberately exaggerate
                m_flaps = Mathf.Clamp01((m_flaps - FLAP_MIN) / (FLAP_MAX - FLAP_MIN));
                // Small openings under 0.12 do not set the engaged flag and get no jitter.
                if(m_flaps >= 0.12f)
                {
                    m_flaps += UnityEngine.Random.Range(-0.02f, 0.02f); // shhhh
                    m_flaps_engaged = true;
                }

            }
            else
            {
                if(m_flaps_engaged)
                {
                    m_flaps -= 0.1f;
                    if (m_flaps <= 0.0f)
                    {
                        m_flaps = 0.0f;
                    }
                }
            }

            // The blend is written once more while the value is 0 or less, so the flaps are pushed
            // fully closed before the engaged flag clears.
            if(m_flaps_engaged)
            {
                if (m_flaps <= 0.0f)
                {
                    m_flaps_engaged = false;
                }

                m_blends[(int)CarDamageLevel.NORMAL][(int)CarBlendShape.FLAPS_L] = m_flaps;
                m_blends[(int)CarDamageLevel.NORMAL][(int)CarBlendShape.FLAPS_R] = m_flaps;
                m_blends[(int)CarDamageLevel.NORMAL][(int)CarBlendShape.FLAPS_BOTTOM_L] = m_flaps;
                m_blends[(int)CarDamageLevel.NORMAL][(int)CarBlendShape.FLAPS_BOTTOM_R] = m_flaps;
                m_should_push_blends = true;
            }
        }

        private void notify_collision(Collision c)
        {
            if(m_is_replay) { return; }
            // An identity matrix means the listener has not reported a transform yet, so contacts
            // cannot be placed in car space.
            if (m_world_to_local_matrix == Matrix4x4.identity) { return; }

            int contactCnt = c.contacts.Length;
            // The impulse is split evenly between the contacts. 900 across 3 contacts gives 300
            // each, which passes the 100 threshold.
            Vector3 i = m_world_to_local_matrix.MultiplyVector(c.impulse / (float)contactCnt);

            if(i.sqrMagnitude < CarBlender.MIN_FORCE * CarBlender.MIN_FORCE) { return; }

            for(int k = 0; k < contactCnt; ++k)
            {
                if(k >= CONTACT_MAX) { break; }
                
                Vector3 p = m_world_to_local_matrix.MultiplyPoint(c.contacts[k].point);
                Vector3 n = m_world_to_local_matrix.MultiplyVector(c.contacts[k].normal);
                apply_damage(p, n, i);
            }
        }

        private void apply_damage(Vector3 point, Vector3 normal, Vector3 force)
        {
            if(m_damage_mode == PhysType.DamageMode.DMG_NONE) { return; }

            // Loops over every CarBlendShape value from REAR_LEFT to FRONT, and one point can
            // damage several overlapping spheres.
            for(int i = (int)CarBlendShape.REAR_LEFT; i <= (int)CarBlendShape.FRONT; ++i)
            {
                CarBlendShape s = (CarBlendShape)i;
                CarBlendCollisionSphere cbcs = CarBlendCollisionSphere.GetSphereForShape(s);
                if(cbcs.ContainsPoint(point))
                {
                    set_blend_state_for_shape(s, force);
                }
            }
        }

        private void set_blend_state_for_shape(CarBlendShape shape, Vector3 force)
        {
            // Get damage level.
            CarDamageLevel dmg = get_damage_level_for_force(force);

            // Make sure the force and the 'crush vec' are in the same direction
            CarBlendCollisionSphere cbcs = CarBlendCollisionSphere.GetSphereForShape(shape);
            // Only the size of the force along the crush direction counts; taking the absolute
            // value means its sign makes no difference.
            float dot = Vector3.Dot(force, cbcs.crush_vector);
            dot = Mathf.Abs(dot);
            // Linearly scale the shape to be crushed based on the amount of force.
            float min_val = dmg == CarDamageLevel.NORMAL ? MIN_FORCE : dmg == CarDamageLevel.MEDIUM ? LIGHT_DMG_MAX : MEDIUM_DMG_MAX;
            float max_val = dmg == CarDamageLevel.NORMAL ? LIGHT_DMG_MAX : dmg == CarDamageLevel.MEDIUM ? MEDIUM_DMG_MAX : HEAVY_DMG_MAX;
            // The window starts 100 below the lower bound. For MEDIUM a projection of 11750 maps
            // to (11750-4900)/(18500-4900), about 0.5.
            dot = Mathf.InverseLerp(min_val - MIN_FORCE, max_val, dot);
            dot = Mathf.Clamp01(dot);

            // Apply relative force values to the three main shapes.
            // The idea here is that this gives us less of a triangle pattern in the
            // deformation.
            if(shape_has_adjacent_shape((CarBlendShape)shape))
            {
                // The main shape gets 2/3, and each of its neighbours gets 1/6 unless the damage
                // level is NORMAL.
                set_blend((int)dmg, (int)shape, dot * 0.6666667f);
                damage_adjacent_shapes(dmg, (CarBlendShape)shape, dot * 0.16666667f);
            }
            else
            {
                set_blend((int)dmg, (int)shape, dot);
            }
        }

        // This applies blending to shapes to the left and right of the shape that the collision point
        // fell inside of.
        private void damage_adjacent_shapes(CarDamageLevel dmg, CarBlendShape shape, float value)
        {
            // At this level the neighbours get nothing, so only two thirds of the value ever
            // reaches the mesh.
            if(dmg == CarDamageLevel.NORMAL) { return; } // Don't do this under minimal damage
            
            int idmg = (int)dmg;

            switch(shape)
            {
                case CarBlendShape.FRONT:
                    set_blend(idmg, (int)CarBlendShape.FRONT_RIGHT, value);
                    set_blend(idmg, (int)CarBlendShape.FRONT_LEFT, value);
                    break;

                case CarBlendShape.REAR:
                    set_blend(idmg, (int)CarBlendShape.REAR_RIGHT, value);
                    set_blend(idmg, (int)CarBlendShape.REAR_LEFT, value);
                    break;

                case CarBlendShape.REAR_LEFT:
                    set_blend(idmg, (int)CarBlendShape.REAR, value);
                    break;

                case CarBlendShape.REAR_RIGHT:
                    set_blend(idmg, (int)CarBlendShape.REAR, value);
                    break;

                case CarBlendShape.FRONT_LEFT:
                    set_blend(idmg, (int)CarBlendShape.FRONT, value);
                    break;
                    
                case CarBlendShape.FRONT_RIGHT:
                    set_blend(idmg, (int)CarBlendShape.FRONT, value);
                    break;

                default:
                    break;
            };
        }

        private bool shape_has_adjacent_shape(CarBlendShape shape)
        {
            switch(shape)
            {
                    case CarBlendShape.FRONT:
                    case CarBlendShape.FRONT_LEFT:
                    case CarBlendShape.FRONT_RIGHT:
                    case CarBlendShape.REAR:
                    case CarBlendShape.REAR_LEFT:
                    case CarBlendShape.REAR_RIGHT:
                        return true;

                    default:
                        return false;
            };
        }

        private void set_blend(int dmg_idx, int shape_idx, float new_value)
        {
            float old_value = m_blends[dmg_idx][shape_idx];
            float scale = Mathf.Clamp01(old_value + new_value);
            // Blends only ever rise: a hit that adds nothing still adds 0.01, capped at 1.
            float final_val = scale > old_value ? scale : Mathf.Clamp01(old_value + 0.01f);
            m_blends[dmg_idx][shape_idx] = final_val;

            m_should_push_blends = true;
        }

        private static CarDamageLevel get_damage_level_for_force(Vector3 force)
        {
            // Compares squared lengths to avoid a square root. Forces up to 5000 map to LIGHT and
            // up to 18500 to MEDIUM.
            if (force.sqrMagnitude <= LIGHT_DMG_MAX * LIGHT_DMG_MAX)
            {
                return CarDamageLevel.LIGHT;
            }
            else if (force.sqrMagnitude <= MEDIUM_DMG_MAX * MEDIUM_DMG_MAX)
            {
                return CarDamageLevel.MEDIUM;
            }
            else
            {
                // In DMG_NORMAL mode even the largest forces stop at MEDIUM, so HEAVY blends are
                // only written in the other modes.
                return m_damage_mode == PhysType.DamageMode.DMG_NORMAL ? CarDamageLevel.MEDIUM : CarDamageLevel.HEAVY;
            }
        }

        private void push_blend_states()
        {
            // Renderers and replay are updated only when something changed, not every step.
            if (m_should_push_blends == false) { return; }
            if (m_got_renderers == false) { get_renderers(); }

            float[] l = m_blends[(int)CarDamageLevel.NORMAL];
            float[] m = m_blends[(int)CarDamageLevel.MEDIUM];
            float[] h = m_blends[(int)CarDamageLevel.HEAVY];

            for(int i = 0; i < RENDERER_CNT; ++i)
            {
                PropertyBlockHandler pbh = m_pbs[i];
                pbh.pblock.SetFloatArray("_LightBlends", l);
                pbh.pblock.SetFloatArray("_MediumBlends", m);
                pbh.pblock.SetFloatArray("_HeavyBlends", h);
                pbh.Apply();
            }

            // Only live race sessions record replay states; playback and non-race modes do not.
            if(!m_is_replay && m_is_race && m_replay_handler != null && m_rbody != null)
            {
                ReplayBlends rb = new ReplayBlends(l, m, h);
                m_replay_handler.PushStateChangeEvent(rb);
            }

            m_should_push_blends = false;
        }

        private void cb_replay_updater(ReplayBlends b)
        {
            // The same state object can arrive on many frames, and the reference check skips
            // copying and pushing it again.
            if (System.Object.ReferenceEquals(b, m_last_replay_blend) == false)
            {
                m_last_replay_blend = b;
                b.CopyTo(m_blends[(int)CarDamageLevel.NORMAL], m_blends[(int)CarDamageLevel.MEDIUM], m_blends[(int)CarDamageLevel.HEAVY]);
                m_should_push_blends = true;
                push_blend_states();
            }
        }

        private void cb_restart_new_race_mode(PhysType.RaceMode rm)
        {
            m_is_race = rm == PhysType.RaceMode.RM_RACE;
            ResetBlends();
        }

        private void cb_replay_status_listener(bool is_playback)
        {
            if(is_playback && !m_is_replay)
            {
                m_is_replay = true;
                m_last_replay_blend = null;
                ResetBlends();
            }
            else
            {
                m_is_replay = false;
            }
        }

        // The growing list of classes that live similar lives...
        private class ReplayBlends
        {
            private readonly byte[] m_light_blends = new byte[BLEND_CNT];
            private readonly byte[] m_medium_blends = new byte[BLEND_CNT];
            private readonly byte[] m_heavy_blends = new byte[BLEND_CNT];

            public ReplayBlends(float[] light, float[] medium, float[] heavy)
            {
                for(int i = 0; i < CarBlender.BLEND_CNT; ++i)
                {
                    m_light_blends[i] = encode(light[i]);
                    m_medium_blends[i] = encode(medium[i]);
                    m_heavy_blends[i] = encode(heavy[i]);
                }
            }

            public void CopyTo(float[] light, float[] medium, float[] heavy)
            {
                for(int i = 0; i < CarBlender.BLEND_CNT; ++i)
                {
                    light[i] = decode(m_light_blends[i]);
                    medium[i] = decode(m_medium_blends[i]);
                    heavy[i] = decode(m_heavy_blends[i]);
                }
            }

            private byte encode(float f)
            {
                // Packs a value in 0 to 1 into a byte, truncating toward zero, so 0.5 becomes 127
                // and decodes to about 0.498.
                return (byte)(255.0f * Mathf.Clamp01(f));
            }

            private float decode(byte b)
            {
                return b / 255.0f;
            }
        }

        // Another private class that, if this keeps up, should be public.
        private class PropertyBlockHandler
        {
            public MeshRenderer renderer;

            public MaterialPropertyBlock pblock;

            public void Apply() { renderer.SetPropertyBlock(pblock); }
        }
    }
}
