/*
 * Merges every child mesh into one new mesh per material and places each result next to this
 * object under its parent. It then hides the sources and can destroy this object. Combine runs in
 * Start when onStart is set, or when called directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineMeshes : MonoBehaviour {
    public bool onStart = false;
    
    public bool destroyOriginal = true;

    
    public bool mergeSubMeshes = true;

    
    protected void Start () {
        if (onStart)
        {
            Combine();
        }
    }

    public void Combine()
    {
        Dictionary<Material, List<CombineInstance>> materialToMeshPackageMap = new Dictionary<Material, List<CombineInstance>>();


        // GetComponentsInChildren includes this object's own filter and skips inactive children.
        MeshFilter[] cfs = gameObject.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter cf in cfs)
        {
            MeshRenderer cmr = cf.GetComponent<MeshRenderer>();
            if (cf.sharedMesh != null && cmr != null)
            {
                // A renderer with several materials adds its whole mesh once per material; with
                // mergeSubMeshes the result is one submesh per new object.
                foreach (Material inMat in cmr.sharedMaterials)
                {
                    List<CombineInstance> li;
                    if (!materialToMeshPackageMap.TryGetValue(inMat, out li))
                    {
                        li = new List<CombineInstance>();
                        materialToMeshPackageMap.Add(inMat, li);
                    }

                    CombineInstance ci = new CombineInstance();
                    ci.mesh = cf.sharedMesh;
                    ci.transform = cf.transform.localToWorldMatrix;
                    li.Add(ci);
                }
            }

            // Every filter's object is deactivated, including ones skipped for lacking a mesh or
            // renderer.
            cf.gameObject.SetActive(false);
        }
        
        foreach (KeyValuePair<Material, List<CombineInstance>> entry in materialToMeshPackageMap)
        {
            Material mat = entry.Key;
            List<CombineInstance> cis = entry.Value;

            GameObject ngo = new GameObject(string.Format("[CombinedMesh][{0}]{1}", mat.name, this.name));
            ngo.transform.parent = this.gameObject.transform.parent;
            MeshRenderer mr = ngo.AddComponent<MeshRenderer>();
            mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            mr.receiveShadows = false;
            mr.material = mat;
            MeshFilter mf = ngo.AddComponent<MeshFilter>();

            Mesh m = new Mesh();
            // Vertices are baked with each source's world matrix, while the new object keeps a
            // default local transform under the parent.
            m.CombineMeshes(cis.ToArray(), mergeSubMeshes, true);
            mf.mesh = m;
        }

        if (destroyOriginal)
        {
            Destroy(gameObject);
        }
    }
}
