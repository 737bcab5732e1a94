/*
 * Builds a skid-mark strip mesh inside fixed-size ring buffers. Vertices come in pairs, the two
 * edges of one bar, and each quad between neighbouring bars is two triangles. Both rings wrap
 * around, and when a vertex pair is reused, the oldest quad still using it is cut and the next bar
 * is made transparent, so the old tail fades. The live bar is the strip's tip: it is rewritten in
 * place as the contact moves and frozen once a new bar is emitted. Each public change re-uploads
 * every array into the Mesh.
 */
using UnityEngine;

class SkidGenerator
{
    private Vector3[] m_p;
    private Vector2[] m_uv;
    private Color32[] m_col;
    private Vector3[] m_normal;
    private Vector4[] m_tangent;
    private int[] m_tri;
    /// <summary>
    /// One triangle slot per vertex: each bar adds two vertices and its quad adds two triangles, so
    /// both rings wrap at the same rate.
    /// </summary>
    private int m_max_tris;
    private Mesh m_mesh;

    /// <summary>
    /// Seconds since the last emitted bar, added up in ContinueSkid.
    /// </summary>
    private float m_pending_t;

    private Vector3 m_prev_loc;
    /// <summary>
    /// Texture V at the last emitted bar; it grows by distance times m_dtv, so the texture runs
    /// along the strip.
    /// </summary>
    private float m_prev_tv;
    /// <summary>
    /// First vertex of the live bar; its partner is the next vertex.
    /// </summary>
    private int m_cur_bar;

    /// <summary>
    /// Ring cursors: next vertex pair to hand out, next triangle slot to write, and oldest triangle
    /// that may need cutting.
    /// </summary>
    private int m_alloc_vert,
                m_alloc_tri,
                m_destroy_tri;

    private bool m_always_emit_start_segment;

    /// <summary>
    /// m_dtv is texture V per unit of distance; m_min_len and m_max_len are distances, and
    /// m_skid_delay is in seconds.
    /// </summary>
    private float m_dtv,
                  m_min_len,
                  m_skid_delay,
                  m_max_len;

    public SkidGenerator( MeshFilter target_mesh_filter, int max_verts, float dtv, float min_len, float max_len, float skid_delay )
    {
        m_dtv = dtv;

        m_mesh = new Mesh();
        m_mesh.MarkDynamic();

        m_p = new Vector3[ max_verts ];
        m_p.Initialize();

        m_uv = new Vector2[ max_verts ];
        m_uv.Initialize();

        m_col = new Color32[ max_verts ];
        m_col.Initialize();

        m_normal = new Vector3[ max_verts ];
        m_normal.Initialize();

        m_tangent = new Vector4[ max_verts ];
        m_tangent.Initialize();

        m_max_tris = max_verts;
        // The array starts zeroed, so every triangle slot reads as dead to is_tri_legit.
        m_tri = new int[ m_max_tris * 3 ];

        m_min_len = min_len;
        m_max_len = max_len;

        m_skid_delay = skid_delay;

        m_always_emit_start_segment = false;
    }

    /* tri[] helpers */
    private int get_tri_vert( int tri_idx, int vidx )
    {
        return m_tri[ tri_idx * 3 + vidx ];
    }

    private void write_tri( int tri_idx, int v0, int v1, int v2 )
    {
        m_tri[ tri_idx * 3 + 0 ] = v0;
        m_tri[ tri_idx * 3 + 1 ] = v1;
        m_tri[ tri_idx * 3 + 2 ] = v2;
    }

    /// <summary>
    /// An all-zero index triple is degenerate, so it draws nothing and marks the slot dead.
    /// </summary>
    private void kill_tri( int tri_idx )
    {
        write_tri( tri_idx, 0, 0, 0 );
    }

    private int alloc_tri()
    {
        int r = m_alloc_tri;
        m_alloc_tri = next_tri( m_alloc_tri );
        return r;
    }

    /// <summary>
    /// add_quad always puts two different neighbouring vertices in the first two slots, so only cut
    /// or unused triangles have both equal to 0.
    /// </summary>
    private bool is_tri_legit( int tri_idx )
    {
        bool illegit = get_tri_vert( tri_idx, 0 ) == 0 && get_tri_vert( tri_idx, 1 ) == 0;
        return !illegit;
    }

    private int next_tri( int tri_idx )
    {
        tri_idx++;
        if ( tri_idx == m_max_tris )
        { tri_idx = 0; }

        return tri_idx;
    }

    private int next_vert( int vert_idx )
    {
        vert_idx++;
        if ( vert_idx == m_p.Length )
        { vert_idx = 0; }

        return vert_idx;
    }

    private bool tri_contains_vert( int tri_idx, int vidx )
    {
        for ( int i = 0; i < 3; ++i )
        {
            if ( get_tri_vert( tri_idx, i ) == vidx )
            { return true; }
        }

        return false;
    }


    /// <summary>
    /// Checks only the oldest live quad. Allocation and quad creation both move forward one pair at
    /// a time, so at most one quad is due per reused pair. Example: after 192 bars the ring reuses
    /// vertices 0 and 1; triangles 0 and 1 reference them, so both are cut, and vertices 2 and 3
    /// turn transparent.
    /// </summary>
    private void destroy_tris_containing_verts( int vidx0, int vidx1 )
    { 
        if ( !is_tri_legit( m_destroy_tri ) )
        { return; }

        if ( tri_contains_vert( m_destroy_tri, vidx0 ) || tri_contains_vert( m_destroy_tri, vidx1 ) )
        {
            int t0 = m_destroy_tri;
            int t1 = next_tri( t0 );

            // Pairs from alloc_two_verts are always consecutive.
            DORNEMEXDebug.Assert( next_vert( vidx0 ) == vidx1 );
            int vidx2 = next_vert( vidx1 );
            int vidx3 = next_vert( vidx2 );

            DORNEMEXDebug.Assert( tri_contains_vert( t0, vidx2 ) || tri_contains_vert( t0, vidx3 ) );
            DORNEMEXDebug.Assert( tri_contains_vert( t1, vidx2 ) || tri_contains_vert( t1, vidx3 ) );

            // The pair after the cut becomes the strip's new first bar; making it transparent
            // fades the strip in instead of ending on a hard edge.
            Color32 col = m_col[ vidx2 ];
            col.a = 0;
            m_col[ vidx2 ] = m_col[ vidx3 ] = col;

            kill_tri( t0 );
            kill_tri( t1 );
         
            m_destroy_tri = next_tri( t1 );
        }
    }

    /// <summary>
    /// Starting at 0 with an even ring size of 384, v0 is always even, so a pair never straddles
    /// the wrap.
    /// </summary>
    private void alloc_two_verts( out int v0, out int v1 )
    {
        v0 = m_alloc_vert;
        v1 = next_vert( v0 );
        m_alloc_vert = next_vert( v1 );
    }

    private Color32 make_col( float alpha )
    {
        // The byte cast truncates: an alpha of 0.45 gives 114.
        return new Color32( 255, 255, 255, (byte) ( 255.0f * alpha ) );
    }

    /// <summary>
    /// Distance from the last emitted bar times m_dtv; 2 units at 0.25 gives 0.5.
    /// </summary>
    private float calc_dtv( Vector3 p )
    {
        return ( p - m_prev_loc ).magnitude * m_dtv;
    }

    /// <summary>
    /// v0 sits on the +r side and v1 on the -r side, half the width from loc, with U running from 0
    /// to 1 across the strip. The tangents take w = 1.
    /// </summary>
    private void write_segment_v( int v0, int v1, Vector3 loc, Vector3 r, Vector3 n, float wid, float alpha )
    {
        float tv = m_prev_tv
                   + calc_dtv( loc );

        m_p[ v0 ] = loc + r * ( wid * 0.5f );
        m_p[ v1 ] = loc - r * ( wid * 0.5f );

        m_col[ v0 ] = m_col[ v1 ] = make_col( alpha );

        m_uv[ v0 ] = new Vector2( 0.0f, tv );
        m_uv[ v1 ] = new Vector2( 1.0f, tv );

        m_normal[ v0 ] = n;
        m_normal[ v1 ] = n;

        m_tangent[ v0 ] = r;
        m_tangent[ v0 ].w = 1.0f;

        m_tangent[ v1 ] = r;
        m_tangent[ v1 ].w = 1.0f;
    }

    private int add_segment_v( Vector3 loc, Vector3 r, Vector3 n, float wid, float alpha )
    {
        int v0, v1;
        alloc_two_verts( out v0, out v1 );

        // Quads still using the pair are cut before the pair is overwritten.
        destroy_tris_containing_verts( v0, v1 );

        write_segment_v( v0, v1, loc, r, n, wid, alpha );

        return v0;
    }

    private bool new_point_is_simply_too_close( Vector3 p )
    {
        // True for points closer than about 0.001 units; the squared distance is compared to avoid
        // a square root.
        return ( p - m_prev_loc ).sqrMagnitude < 1.0000001e-6f;
    }

    private bool new_point_is_too_far( Vector3 p )
    {
        // More than 5 units away.
        return ( p - m_prev_loc ).sqrMagnitude > 5.0f * 5.0f;
    }

    private Vector3 get_r( Vector3 p, Vector3 n )
    {
        Vector3 forward = p - m_prev_loc;
        // The side direction is perpendicular to both the surface normal and the travel direction.
        // It would be zero for a zero step, which the too-close checks rule out before this is
        // reached.
        Vector3 r = Vector3.Cross( n, forward ).normalized;
        return r;
    }

    /// <summary>
    /// Joins bar (v0, v1) to the next pair (v2, v3); this relies on the next bar having been
    /// allocated right after it.
    /// </summary>
    private void add_quad( int v0 )
    {
        int v1 = next_vert( v0 );
        int v2 = next_vert( v1 );
        int v3 = next_vert( v2 );

        write_tri( alloc_tri(), v0, v1, v2 );
        write_tri( alloc_tri(), v1, v3, v2 );
    }

    private void flush_mesh()
    {
        m_mesh.Clear();
        m_mesh.vertices = m_p;
        m_mesh.colors32 = m_col;
        m_mesh.uv = m_uv;
        m_mesh.triangles = m_tri;
        m_mesh.normals = m_normal;
        m_mesh.tangents = m_tangent;
    }

    /// <summary>
    /// With the controller's settings (0.1 minimum, 1 maximum, 1/15-second delay), a 0.5 step emits
    /// once 0.1 s has passed but not at 0.05 s, and a 1.2 step emits regardless of time.
    /// </summary>
    private bool should_emit_bar( Vector3 p )
    {
        float d = ( p - m_prev_loc ).sqrMagnitude;
        if ( d > m_max_len * m_max_len )
        { return true; }

        if ( d > m_min_len * m_min_len && m_pending_t > m_skid_delay )
        { return true; }

        return false;
    }

    /// <summary>
    /// Freezes the live bar at p, starts a new live bar at the same spot and joins them with a
    /// quad. That quad is zero-length at first and stretches as later ContinueSkid calls move the
    /// new bar.
    /// </summary>
    private void emit_bar( Vector3 p, Vector3 r, Vector3 n, float width, float alpha )
    {
        int prev_b = m_cur_bar;
        m_cur_bar = add_segment_v( p, r, n, width, alpha );

        add_quad( prev_b );

        // The new bar's V was already computed from the old m_prev_tv, so updating it now keeps
        // both equal.
        m_prev_tv += calc_dtv( p );
        m_prev_loc = p;

        m_pending_t = 0.0f;
    }

    public void Clear()
    {
        m_mesh.Clear();

        // Zeroing the indices marks every triangle dead; vertex data is left in place but is no
        // longer referenced.
        for ( int i = 0; i < m_tri.Length; ++i )
        {
            m_tri[ i ] = 0;
        }

        m_pending_t = 0.0f;
        m_prev_tv = 0.0f;
        m_cur_bar = 0;

        m_alloc_vert = m_alloc_tri = m_destroy_tri = 0;
    }

    /// <summary>
    /// prev_loc is the contact point from the previous frame. If the move since then is too short,
    /// nothing is allocated and false is returned. Otherwise a transparent bar at prev_loc fades
    /// the strip in, and a live bar at p gets the requested alpha.
    /// </summary>
    public bool StartSkid( Vector3 prev_loc, Vector3 p, Vector3 n, float alpha, float width )
    {
        m_prev_loc = prev_loc;

        if ( new_point_is_simply_too_close( p ) )
        { return false; }

        m_prev_tv = 0.0f;
        m_pending_t = 0.0f;

        Vector3 r = get_r( p, n );

        int v0 = add_segment_v( m_prev_loc, r, n, width, 0.0f );

        m_cur_bar = add_segment_v( p, r, n, width, alpha );

        add_quad( v0 );

        // Freezes the first segment at once, instead of waiting for the distance and time
        // thresholds.
        if ( m_always_emit_start_segment )
        {
            emit_bar( p, r, n, width, alpha );
        }

        flush_mesh();

        return true;
    }

    public void ContinueSkid( Vector3 p, Vector3 n, float alpha, float width )
    {
        // Time builds up even on frames that barely move, so a slow skid still reaches the delay.
        m_pending_t += Time.deltaTime;

        if ( new_point_is_simply_too_close( p ) )
        { return; }

        Vector3 r = get_r( p, n );

        // Moves the live bar to the new contact point without allocating anything.
        write_segment_v( m_cur_bar, next_vert( m_cur_bar ), p, r, n, width, alpha );

        if ( should_emit_bar( p ) )
        {
            emit_bar( p, r, n, width, alpha );
        }

        flush_mesh();
    }

    /// <summary>
    /// Makes the live bar transparent in place.
    /// </summary>
    public void EndSkid()
    {
        m_col[ m_cur_bar ] =
            m_col[ next_vert( m_cur_bar ) ] = make_col( 0.0f );

        flush_mesh();
    }

    public void EndSkid( Vector3 p, Vector3 n, float width )
    {
        // Rather than stretching a quad across a jump of more than 5 units, or emitting a
        // near-zero one, only the tip is faded.
        if ( new_point_is_simply_too_close( p ) || new_point_is_too_far( p ) )
        { 
            EndSkid();
            return;
        }

        // The final bar is transparent, so the strip fades out toward p.
        emit_bar( p, get_r( p, n ), n, width, 0.0f );
        flush_mesh();
    }

    /// <summary>
    /// No call turns this back off.
    /// </summary>
    public void AlwaysEmitStartSegment()
    {
        m_always_emit_start_segment = true;
    }

    public Mesh GetMesh()
    {
        return m_mesh;
    }
}
