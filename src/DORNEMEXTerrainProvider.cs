/*
 * Answers terrain height queries by casting a ray straight down against colliders on the "Terrain"
 * layer. At construction it collects the MeshColliders on that layer and derives each one's
 * surface type from its physics material name. A query that asks for surface type looks the hit
 * collider up in that list, and otherwise keeps asphalt. Results always carry the invalid cookie
 * -1, and sphere intersection queries return false.
 */
using System.Collections.Generic;

using UnityEngine;


public class DORNEMEXTerrainProvider : NHostData.ITerrainProvider
{
    public class MeshColliderInfo
    {
        MeshCollider m_mc;
        PhysType.SurfaceType m_st;

        /// <summary>
        /// The surface type is read once here, so a later change of the collider's material is not
        /// seen.
        /// </summary>
        public MeshColliderInfo( MeshCollider mc )
        {
            m_mc = mc;
            m_st = get_surface_type_from_material( mc.material );
        }

        /// <summary>
        /// Tests case-sensitive name prefixes in this order, so "GrassVerge" gives grass and any
        /// name without a listed prefix gives asphalt.
        /// </summary>
        public static PhysType.SurfaceType get_surface_type_from_material(PhysicMaterial m)
        {
            if (m.name.StartsWith("Grass"))
            {
                return PhysType.SurfaceType.TERRAIN_PENALTY_GRASS;
            }
            else if (m.name.StartsWith("Berm"))
            {
                return PhysType.SurfaceType.TERRAIN_PENALTY_BERM;
            }
            else if (m.name.StartsWith("Sand"))
            {
                return PhysType.SurfaceType.TERRAIN_PENALTY_SAND;
            }
            else if (m.name.StartsWith("Apron"))
            {
                return PhysType.SurfaceType.TERRAIN_APRON;
            }
            else if (m.name.StartsWith("DirtTrack"))
            {
                return PhysType.SurfaceType.TERRAIN_TRACK_DIRT;
            }
            else
            {
                return PhysType.SurfaceType.TERRAIN_ASPHALT;
            }
        }

        public MeshCollider GetMC()
        {
            return m_mc;
        }

        public PhysType.SurfaceType GetSurfaceType()
        {
            return m_st;
        }
    };

    int m_terrain_layer_mask;
    List<MeshColliderInfo> m_mci;

    public DORNEMEXTerrainProvider()
    {
        int terrain_layer_idx = LayerMask.NameToLayer("Terrain");
        // Bit mask holding only the terrain layer, passed to the raycast so other layers are not
        // hit.
        m_terrain_layer_mask = 1 << terrain_layer_idx;

        m_mci = new List<MeshColliderInfo>(64);

        // Colliders found only at construction; hits on terrain colliders not found here report
        // asphalt.
        MeshCollider[] mca = GameObject.FindObjectsOfType<MeshCollider>();

        for (int i = 0; i < mca.Length; i++)
        {
            if( mca[i].gameObject.layer != terrain_layer_idx)
            {
                continue;
            }

            m_mci.Add(new MeshColliderInfo(mca[i]));
        }
    }

    MeshColliderInfo find_collider_info( MeshCollider mc )
    {
        // Assumption: m_mci.Count is not big enough to make hash look ups faster.

        for (int i = 0; i < m_mci.Count;i++ )
        {
            // Matches by instance ID with a linear scan and returns null when the collider is not
            // listed.
            if (m_mci[i].GetMC().GetInstanceID() == mc.GetInstanceID())
            {
                return m_mci[i];
            }
        }

        return null;
    }


    static int get_invalid_cookie()
    {
        return -1;
    }

    bool perform_query( out NHostData.TerrainHeightResult result, NHostData.TerrainHeightQuery query )
    {
        result = new global::NHostData.TerrainHeightResult();

		// The ray starts at y = 100 and reaches 200 down, so only terrain between y = 100 and y =
		// -100 is found.
		float y = 100.0f;
		float dist = 200.0f;

		var r = new Ray(new Vector3(query.x, y, query.z), Vector3.down);
		RaycastHit info;
		if (!Physics.Raycast(r, out info,  dist, m_terrain_layer_mask))
        {
			return false;
		}

        result.new_cookie = get_invalid_cookie();
		result.height = info.point.y;
        result.normal = new CalmeNo.Point3D(info.normal);
        result.surface_type = (int)PhysType.SurfaceType.TERRAIN_ASPHALT;

        // Surface type is looked up when either the 4 bit or the 8 bit of flags is set;
        // DebugQuery's flags 10 include the 8 bit.
        var wants_surface_type = 0 != (query.flags & 12);

        if (wants_surface_type)
        {
            var mc = info.collider as MeshCollider;
            if (mc != null)
            {
                var x = find_collider_info(mc);
                if (x != null)
                {
                    result.surface_type = (int) x.GetSurfaceType();
                }
            }
        }


        return true;
    }

    /// <summary>
    /// Returns false with a zero normal and zero height when the ray hits no terrain.
    /// </summary>
    public bool DebugQuery(out Vector3 n, out float height, float x, float z, bool __obsolete)
    {
        n = Vector3.zero;
        height = 0.0f;

        global::NHostData.TerrainHeightQuery query;
        query.flags = 10;
        query.x = x;
        query.z = z;
        query.cur_cookie = get_invalid_cookie();

        global::NHostData.TerrainHeightResult result;

        var ret = perform_query(out result, query);
        if (ret) {
            n = result.normal.Convert();
            height = result.height;
        }
        return ret;
    }

    /// <summary>
    /// Both interface members forward to the private helpers so DebugQuery shares the same path.
    /// </summary>
    bool NHostData.ITerrainProvider.PerformQuery(out  global::NHostData.TerrainHeightResult result, global::NHostData.TerrainHeightQuery query)
    {
        return perform_query(out result, query);
    }

    int NHostData.ITerrainProvider.GetInvalidCookie()
    {
        return get_invalid_cookie();
    }

    bool NHostData.ITerrainProvider.PerformSphereIntersection(out NHostData.TerrainSphereResult result , NHostData.TerrainSphereQuery query)
    {
        // Not handled, because Blimp Mode dirt does not have this turned on.
        DORNEMEXDebug.Assert(false);
        result = new NHostData.TerrainSphereResult();
        return false;
    }
}
