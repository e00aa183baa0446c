/*
 * Draws short-lived ground splats as quads of one shared dynamic mesh, textured from sprites of a
 * single atlas. Init builds the GameObject, the mesh and fixed-size vertex, colour, UV and index
 * buffers. AllocateSplat only looks up the sprite and queues a request. Update, called each frame,
 * fades and compacts live splats, writes queued requests into free slots and pushes the buffers to
 * the mesh. All state is static, so Init must run before AllocateSplat, Update or DebugPrint, and
 * Uninit releases everything so Init can run again.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

public class CSplatterMeshManager
{
    /// <summary>
    /// Set by Init and cleared by Uninit; read only through Initialized.
    /// </summary>
    static bool _Initialized = false;
    /// <summary>
    /// True until the first RecomputeMesh pushes the index buffer and bounds; Uninit resets it so a
    /// re-created mesh gets them too.
    /// </summary>
    static bool FirstTime = true;
    static GameObject SplatMeshGO;
    /// <summary>
    /// Alpha of a fresh splat; it scales down linearly with the remaining lifetime.
    /// </summary>
    const int Alpha = 245;
    const float BoundSize = 200f;
    const float OffsetFromGround = 0.01f; //1 cm 
    /// <summary>
    /// Capacity of the mesh: 600 splats need 2400 vertices, 1200 triangles and 3600 indices.
    /// </summary>
    const int MaxSplats = 600;
    /// <summary>
    /// Per-vertex buffers with four entries per splat slot: slot i owns entries 4i to 4i+3.
    /// </summary>
    static Vector3[] Vertices;
    static Vector2[] Uvs;
    static Color32[] Colors;
    /// <summary>
    /// Per-slot life in 0..1, starting at 1; the splat is dropped once it goes below 0.
    /// </summary>
    static float[] NormalizedLifetime;
    /// <summary>
    /// Per-slot lifetime loss per second, 1 / duration; a 2 s splat loses 0.5 each second.
    /// </summary>
    static float[] NormalizedLifetimeStep;
    /// <summary>
    /// Index buffer built once in CreateMesh; it never changes because slots are reused in place.
    /// </summary>
    static int[] Indices;
    /// <summary>
    /// Number of live splats, packed at slots 0..UsedSplats-1 after every update.
    /// </summary>
    static int UsedSplats = 0;
    static UIAtlas Atlas;

    /// <summary>
    /// Pending requests, newest last; they wait here until RecomputeMesh finds free slots.
    /// </summary>
    static List<SplatRequest> SplatRequests;

    public static bool Initialized
    {
        get { return _Initialized; }
    }

    /// <summary>
    /// Stores the atlas and allocates the request queue before building the mesh; Initialized turns
    /// true only after CreateMesh has run.
    /// </summary>
    public static void Init( UIAtlas atlas )
    {
        Debug.Assert( atlas != null, string.Format( "Can't initalize SplatterMeshManager with a null atlas." ) );
        Atlas = atlas;
        SplatRequests = new List<SplatRequest>( 250 );

        CreateMesh();

        _Initialized = true;
    }

    /// <summary>
    /// Drops every buffer and destroys the mesh and its GameObject; pending requests are discarded.
    /// </summary>
    public static void Uninit()
    {
        _Initialized = false;
        Atlas = null;
        SplatRequests = null;
        Vertices = null;
        Uvs = null;
        Colors = null;
        NormalizedLifetime = null;
        NormalizedLifetimeStep = null;
        Indices = null;

        UsedSplats = 0;
        FirstTime = true;
        
        if( SplatMeshGO != null )
        {
            // The mesh is a separate object from the GameObject, so it is destroyed on its own.
            UnityEngine.Object.Destroy( SplatMeshGO.GetComponent<MeshFilter>().sharedMesh );
            UnityEngine.Object.Destroy( SplatMeshGO );
            SplatMeshGO = null;
        }
    }

    /// <summary>
    /// Logs every request and buffer entry as one warning; the arrays are null before Init or after
    /// Uninit, so this needs an initialized manager.
    /// </summary>
    public static void DebugPrint()
    {
        StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendLine( "[CSplatterMeshManager Debug Prinout]" );
        sb.AppendLine();

        sb.AppendLine( "[SplatRequests]" );
        for( int i = 0; i < SplatRequests.Count; i++ )
        {
            sb.AppendLine( string.Format( "[{0}] {1}", i, SplatRequests[i].spriteData.name ) );
        }
        sb.AppendLine();

        sb.AppendLine( "[Vertices]" );
        for( int i = 0; i < Vertices.Length; i++ )
        {
            sb.AppendLine( string.Format( "[{0}] {1}", i, Vertices[i].ToString() ) );
        }
        sb.AppendLine();

        sb.AppendLine( "[Uvs]" );
        for( int i = 0; i < Uvs.Length; i++ )
        {
            sb.AppendLine( string.Format( "[{0}] {1}", i, Uvs[i].ToString() ) );
        }
        sb.AppendLine();

        sb.AppendLine( "[Colors]" );
        for( int i = 0; i < Colors.Length; i++ )
        {
            sb.AppendLine( string.Format( "[{0}] {1}", i, Colors[i].ToString() ) );
        }
        sb.AppendLine();

        sb.AppendLine( "[NormalizedLifetime]" );
        for( int i = 0; i < NormalizedLifetime.Length; i++ )
        {
            sb.AppendLine( string.Format( "[{0}] {1}", i, NormalizedLifetime[i].ToString() ) );
        }
        sb.AppendLine();

        sb.AppendLine( "[NormalizedLifetimeStep]" );
        for( int i = 0; i < NormalizedLifetimeStep.Length; i++ )
        {
            sb.AppendLine( string.Format( "[{0}] {1}", i, NormalizedLifetimeStep[i].ToString() ) );
        }
        sb.AppendLine();

        sb.AppendLine( "[Indices]" );
        for( int i = 0; i < Indices.Length; i++ )
        {
            sb.AppendLine( string.Format( "[{0}] {1}", i, Indices[i].ToString() ) );
        }
        sb.AppendLine();

        sb.AppendLine( "UsedSplats = " + UsedSplats );

        Debug.LogWarning( sb.ToString() );
    }

    /// <summary>
    /// Must be called once per frame: fading is scaled by Time.deltaTime, and new splats only
    /// appear here.
    /// </summary>
    public static void Update()
    {
        RecomputeMesh();
    }

    /// <summary>
    /// Queues a splat centred at pos.x, pos.z (pos.y is not used), with corners size units from the
    /// centre, rotated by rot radians and fading over duration seconds. Returns false when all 600
    /// slots are live or the atlas has no sprite of that name; queued requests are not counted
    /// against the limit, so they may wait several frames for a slot.
    /// </summary>
    public static bool AllocateSplat( Vector3 pos, float size, float rot, string spriteName, float duration )
    {
        if( UsedSplats == MaxSplats )
            return false;

        UISpriteData data = Atlas.GetSprite( spriteName );
        if( data == null )
            return false;

        SplatRequest request = new SplatRequest();
        request.spriteData = data;
        request.pos = pos;
        request.size = size;
        request.rot = rot;
        // A duration of 0 makes the step infinite, so the splat is drawn for one frame and dropped
        // on the next update with a positive frame time.
        request.duration = duration;

        SplatRequests.Add( request );

        return true;
    }

#region Private
    /// <summary>
    /// Creates the Splats object under the persistent root, lifted OffsetFromGround above it so
    /// every vertex can keep y at 0, and fills the static index buffer.
    /// </summary>
    static void CreateMesh()
    {
        SplatMeshGO = new GameObject( "Splats" );
        if( CGlobals.Persistent_Root == null )
        {
            Debug.LogError( "CSplatterMeshManager - Persistent Root is null" );
        }
        SplatMeshGO.transform.parent = CGlobals.Persistent_Root.transform;
        SplatMeshGO.transform.localPosition = new Vector3( 0, CSplatterMeshManager.OffsetFromGround, 0 );
        
        if( Atlas == null )
        {
            Debug.LogError( "CSplatterMeshManager - Atlas is null" );
        }
        Material spriteMaterial = Atlas.spriteMaterial;

        MeshRenderer mRenderer = SplatMeshGO.GetComponent<MeshRenderer>();
        if( mRenderer == null )
        {
            mRenderer = SplatMeshGO.AddComponent<MeshRenderer>();
        }

        MeshFilter mFilter = SplatMeshGO.GetComponent<MeshFilter>();
        if( mFilter == null )
        {
            mFilter = SplatMeshGO.AddComponent<MeshFilter>();
        }

        Mesh mesh = new Mesh();
        // Flags the mesh for frequent updates, since its vertex data is rewritten every frame.
        mesh.MarkDynamic();
        mFilter.mesh = mesh;

        mRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mRenderer.receiveShadows = false;
        mRenderer.material = spriteMaterial;

        int numVertices = MaxSplats * 4;
        int numTriangles = MaxSplats * 2;
        
        CSplatterMeshManager.Vertices = new Vector3[ numVertices ];
        CSplatterMeshManager.Uvs = new Vector2[ numVertices ];
        CSplatterMeshManager.Colors = new Color32[ numVertices ];
        CSplatterMeshManager.Indices = new int[ numTriangles * 3 ];
        CSplatterMeshManager.NormalizedLifetime = new float[ MaxSplats ];
        CSplatterMeshManager.NormalizedLifetimeStep = new float[ MaxSplats ];

        int curIndex = 0;
        // Each slot is two triangles, (0,2,1) and (0,3,2), relative to its first vertex; slot 1
        // gives indices 4,6,5,4,7,6.
        for( int i = 0; i < MaxSplats; i++ )
        {
            int vi = i * 4;
            CSplatterMeshManager.Indices[ curIndex++ ] = vi;
            CSplatterMeshManager.Indices[ curIndex++ ] = vi+2;
            CSplatterMeshManager.Indices[ curIndex++ ] = vi+1;
            CSplatterMeshManager.Indices[ curIndex++ ] = vi;
            CSplatterMeshManager.Indices[ curIndex++ ] = vi+3;
            CSplatterMeshManager.Indices[ curIndex++ ] = vi+2;
        }
    }

    /// <summary>
    /// Runs three passes, fading and compacting live splats, appending queued requests into free
    /// slots, then zeroing the unused tail, before copying the buffers into the mesh.
    /// </summary>
    static void RecomputeMesh()
    {
        // With nothing live and nothing queued the renderer is hidden and the buffers are left as
        // they are.
        bool isMeshEmpty = (CSplatterMeshManager.UsedSplats == 0 && CSplatterMeshManager.SplatRequests.Count == 0);
        if( isMeshEmpty )
        {
            SplatMeshGO.GetComponent<MeshRenderer>().enabled = false;
            return;
        }
        SplatMeshGO.GetComponent<MeshRenderer>().enabled = true;

        // washout existing splats, and get rid of dead ones
        // we do a double pass so that we can copy the mesh data over only once
        // instead of doing redundant copies as we pass over the mesh the first time
        int usedSplats = 0;
        float fdt = Time.deltaTime;
        Color32 c = new Color32( 255, 255, 255, 0 );
        for( int i = 0; i < CSplatterMeshManager.UsedSplats; i++ )
        {
            // Example: a step of 0.5 and a 0.02 s frame take 0.01 off the life; an entry landing
            // exactly on 0 survives one more frame with alpha 0.
            float lifetimeRemaining = CSplatterMeshManager.NormalizedLifetime[i] - CSplatterMeshManager.NormalizedLifetimeStep[i] * fdt;
            if( lifetimeRemaining < 0 )
            {
                continue;
            }

            // Writing to slot usedSplats is safe because usedSplats never exceeds i, so that slot
            // has already been read.
            CSplatterMeshManager.NormalizedLifetime[usedSplats] = lifetimeRemaining;
            // A life of 0.5 gives alpha (byte)(245 * 0.5) = 122, since the fraction is truncated.
            c.a = ( byte ) ( CSplatterMeshManager.Alpha * CSplatterMeshManager.NormalizedLifetime[usedSplats] );
            int dstVertex = ( usedSplats <<2 );

            CSplatterMeshManager.Colors[dstVertex]   = c;
            CSplatterMeshManager.Colors[dstVertex+1] = c;
            CSplatterMeshManager.Colors[dstVertex+2] = c;
            CSplatterMeshManager.Colors[dstVertex+3] = c;
            
            // we haven't elided any meshes yet
            // so there is no reason to copy the 
            // meshes the vertices are in the
            // right place already
            if( i > usedSplats )
            {
                // copy the alpha over
                CSplatterMeshManager.NormalizedLifetimeStep[usedSplats] = CSplatterMeshManager.NormalizedLifetimeStep[i];

                // copy the vertex data too
                int srcVertex = ( i <<2 );

                // Only x and z are copied: y stays 0 in every vertex, and the colours were already
                // written above.
                CSplatterMeshManager.Vertices[dstVertex].x = CSplatterMeshManager.Vertices[srcVertex].x;
                CSplatterMeshManager.Vertices[dstVertex].z = CSplatterMeshManager.Vertices[srcVertex].z;
                CSplatterMeshManager.Uvs[dstVertex].x = CSplatterMeshManager.Uvs[srcVertex].x;
                CSplatterMeshManager.Uvs[dstVertex].y = CSplatterMeshManager.Uvs[srcVertex].y;

                ++srcVertex;
                ++dstVertex;
                CSplatterMeshManager.Vertices[dstVertex].x = CSplatterMeshManager.Vertices[srcVertex].x;
                CSplatterMeshManager.Vertices[dstVertex].z = CSplatterMeshManager.Vertices[srcVertex].z;
                CSplatterMeshManager.Uvs[dstVertex].x = CSplatterMeshManager.Uvs[srcVertex].x;
                CSplatterMeshManager.Uvs[dstVertex].y = CSplatterMeshManager.Uvs[srcVertex].y;

                ++srcVertex;
                ++dstVertex;
                CSplatterMeshManager.Vertices[dstVertex].x = CSplatterMeshManager.Vertices[srcVertex].x;
                CSplatterMeshManager.Vertices[dstVertex].z = CSplatterMeshManager.Vertices[srcVertex].z;
                CSplatterMeshManager.Uvs[dstVertex].x = CSplatterMeshManager.Uvs[srcVertex].x;
                CSplatterMeshManager.Uvs[dstVertex].y = CSplatterMeshManager.Uvs[srcVertex].y;

                ++srcVertex;
                ++dstVertex;
                CSplatterMeshManager.Vertices[dstVertex].x = CSplatterMeshManager.Vertices[srcVertex].x;
                CSplatterMeshManager.Vertices[dstVertex].z = CSplatterMeshManager.Vertices[srcVertex].z;
                CSplatterMeshManager.Uvs[dstVertex].x = CSplatterMeshManager.Uvs[srcVertex].x;
                CSplatterMeshManager.Uvs[dstVertex].y = CSplatterMeshManager.Uvs[srcVertex].y;
            }

            usedSplats++;
        }

        // add new splats
        c = new Color32( 255, 255, 255, CSplatterMeshManager.Alpha );
        // Space left after compaction; requests beyond it stay queued.
        int availableSpace = CSplatterMeshManager.MaxSplats - usedSplats;
        int textureHeight = CSplatterMeshManager.Atlas.texture.height;
        int textureWidth = CSplatterMeshManager.Atlas.texture.width;

        // traverse it backwards so we use the top most (latest) entries first
        // and remove the ones we've used.  if we don't have enough space for
        // the latests, then we'll pickup the rest next frame
        for( int i = SplatRequests.Count - 1; i >= 0 && availableSpace > 0; i-- )
        {
            SplatRequest r = SplatRequests[i];
            Rect spriteBounds = new Rect( r.spriteData.x, r.spriteData.y, r.spriteData.width, r.spriteData.height );
            // The sprite rectangle in atlas pixels becomes normalised texture coordinates, using
            // the atlas texture size.
            spriteBounds = NGUIMath.ConvertToTexCoords( spriteBounds, textureWidth, textureHeight );

            CSplatterMeshManager.NormalizedLifetime[usedSplats] = 1;
            CSplatterMeshManager.NormalizedLifetimeStep[usedSplats] = 1f / r.duration;

            // Corners lie size units from the centre along directions 90 degrees apart. With rot
            // 0, dx is 0 and dy is size, so the corners are (px-size,py), (px,py-size),
            // (px+size,py) and (px,py+size): a square turned 45 degrees with sides of
            // size*sqrt(2).
            float dx = (Mathf.Sin( r.rot ) * r.size);
            float dy = (Mathf.Cos( r.rot ) * r.size);
            float px = r.pos.x;
            float py = r.pos.z;
            
            int vi = usedSplats << 2;
            CSplatterMeshManager.Colors[vi] = c;
            CSplatterMeshManager.Vertices[vi].x = px - dy;
            CSplatterMeshManager.Vertices[vi].z = py - dx;
            // UV corners run (xMax,yMin), (xMax,yMax), (xMin,yMax), (xMin,yMin) around the four
            // vertices.
            CSplatterMeshManager.Uvs[vi].x = spriteBounds.xMax;
            CSplatterMeshManager.Uvs[vi].y = spriteBounds.yMin;

            ++vi;
            CSplatterMeshManager.Colors[vi] = c;
            CSplatterMeshManager.Vertices[vi].x = px + dx;
            CSplatterMeshManager.Vertices[vi].z = py - dy;
            CSplatterMeshManager.Uvs[vi].x = spriteBounds.xMax;
            CSplatterMeshManager.Uvs[vi].y = spriteBounds.yMax;

            ++vi;
            CSplatterMeshManager.Colors[vi] = c;
            CSplatterMeshManager.Vertices[vi].x = px + dy;
            CSplatterMeshManager.Vertices[vi].z = py + dx;
            CSplatterMeshManager.Uvs[vi].x = spriteBounds.xMin;
            CSplatterMeshManager.Uvs[vi].y = spriteBounds.yMax;

            ++vi;
            CSplatterMeshManager.Colors[vi] = c;
            CSplatterMeshManager.Vertices[vi].x = px - dx;
            CSplatterMeshManager.Vertices[vi].z = py + dy;
            CSplatterMeshManager.Uvs[vi].x = spriteBounds.xMin;
            CSplatterMeshManager.Uvs[vi].y = spriteBounds.yMin;
            
            usedSplats++;

            availableSpace--;

            // Removing index i while walking downward leaves the indices still to visit unchanged.
            SplatRequests.RemoveAt( i );
        }

        CSplatterMeshManager.UsedSplats = usedSplats;

        // Unused slots get zero position, zero UV and a fully transparent colour, so their
        // triangles collapse to a point at the origin and draw nothing.
        c = new Color32( 0, 0, 0, 0 );
        int finalGeometry = usedSplats;
        for( int i = finalGeometry; i < MaxSplats; i++ )
        {
            int vi = (i<<2);
            CSplatterMeshManager.Colors[vi] = c;
            CSplatterMeshManager.Vertices[vi] = Vector3.zero;
            CSplatterMeshManager.Uvs[vi] = Vector2.zero;
            ++vi;
            CSplatterMeshManager.Colors[vi] = c;
            CSplatterMeshManager.Vertices[vi] = Vector3.zero;
            CSplatterMeshManager.Uvs[vi] = Vector2.zero;
            ++vi;
            CSplatterMeshManager.Colors[vi] = c;
            CSplatterMeshManager.Vertices[vi] = Vector3.zero;
            CSplatterMeshManager.Uvs[vi] = Vector2.zero;
            ++vi;
            CSplatterMeshManager.Colors[vi] = c;
            CSplatterMeshManager.Vertices[vi] = Vector3.zero;
            CSplatterMeshManager.Uvs[vi] = Vector2.zero;
        }

        // The vertex, colour and UV arrays are pushed in full, all 2400 entries, every frame.
        MeshFilter mf = SplatMeshGO.GetComponent<MeshFilter>();
        Mesh m = mf.mesh;
        m.vertices = CSplatterMeshManager.Vertices;
        m.colors32 = CSplatterMeshManager.Colors;
        m.uv = CSplatterMeshManager.Uvs;

        // Triangles and bounds are set once. The bounds are a fixed 200 by 200 box in the local XZ
        // plane, centred on the object, and Unity culls by them rather than by the splats' real
        // extent.
        if( FirstTime )
        {
            m.triangles = CSplatterMeshManager.Indices;
            m.bounds = new Bounds( Vector3.zero, new Vector3( CSplatterMeshManager.BoundSize, 0, CSplatterMeshManager.BoundSize ) );
            FirstTime = false;
        }
    }

    /// <summary>
    /// One queued splat as passed to AllocateSplat, holding the looked-up sprite instead of its
    /// name.
    /// </summary>
    class SplatRequest
    {
        public UISpriteData spriteData;
        public Vector3 pos;
        public float size;
        public float rot;
        public float duration;
    };
#endregion

}
