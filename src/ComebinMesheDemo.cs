/*
 * Merges every child mesh into one mesh per material name, under a new child called "Combine". It
 * destroys the source objects and records the materials it used in returnMaterial. Source meshes
 * are baked with their world matrices. The new root is created at the world origin and only then
 * parented to this object, so the merged vertices keep their world placement.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections.Generic;

public class ComebinMesheDemo : MonoBehaviour {
    public Dictionary<string, Material> returnMaterial = new Dictionary<string,Material>();
    public void StartInit () {
        // An existing "Combine" child means the merge already ran, so a second call does nothing.
        if (transform.Find("Combine"))
            return;
	    MeshFilter[] meshFilters = this.gameObject.GetComponentsInChildren<MeshFilter>();
	    Dictionary<string,Material> materials = new Dictionary<string,Material>();
        Dictionary<string, List<CombineInstance>> combineInstances = new Dictionary<string, List<CombineInstance>>();

	    for (int j = 0; j < meshFilters.Length; j++)
	    {
	        var combine = new CombineInstance();
	        // Objects named "Cube" are kept out of the merge. Detaching, resetting this object's
	        // scale to one and reattaching preserves the cube's world size.
	        if (meshFilters[j].transform.name == "Cube")
	        {
	            meshFilters[j].transform.parent = transform.parent;
                transform.localScale = Vector3.one;
                meshFilters[j].transform.parent = transform;
	            continue;
	        }
	        combine.mesh = meshFilters[j].sharedMesh;
            combine.transform = meshFilters[j].transform.localToWorldMatrix;

	        if (!meshFilters[j].GetComponent<MeshRenderer>())
	            continue;
            
	        MeshRenderer meshRenderers = meshFilters[j].GetComponent<MeshRenderer>();
	        Material meshMaterial = meshRenderers.sharedMaterial;

	        // Grouping is by material name, so different materials that share a name merge
	        // together under the first one found.
	        if(!materials.ContainsKey(meshMaterial.name))
	           materials.Add(meshMaterial.name, meshMaterial);

	        if (combineInstances.ContainsKey(meshMaterial.name))
	        {
	            combineInstances[meshMaterial.name].Add(combine);
	        }
	        else
	        {
	            List<CombineInstance> combines = new List<CombineInstance>();
                combines.Add(combine);
	            combineInstances[meshMaterial.name] = combines;
	        }
            Destroy(meshFilters[j].gameObject);
        }
	    GameObject o = new GameObject("Combine");
        o.transform.localScale = Vector3.one;
        o.transform.localPosition = Vector3.zero;

        int i = 0;
	    foreach (var l in materials)
	    {
	        i++;
	        GameObject gameObject = new GameObject(l.Key);
	        gameObject.transform.parent = o.transform;
	        gameObject.transform.localPosition = Vector3.zero;
	        MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
	        // A 32-bit index buffer lets one merged mesh exceed 65535 vertices.
	        meshFilter.mesh = new Mesh { indexFormat = IndexFormat.UInt32 };
	        if (!combineInstances.ContainsKey(l.Key))
	            continue;
            string ss = l.Key;
            try
            {
                // Submeshes are merged into one and each instance's matrix is applied. On failure
                // the exception is printed and the object still gets a renderer.
                meshFilter.mesh.CombineMeshes(combineInstances[ss].ToArray(), true, true);
            }
            catch (System.Exception ex)
            {
                print(ex);
            }
	        MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>();
	        meshRenderer.shadowCastingMode = ShadowCastingMode.Off;
	        meshRenderer.sharedMaterial = l.Value;
	        meshRenderer.receiveShadows = true;

	        // For names containing "Instance", a direct "Default-Material (Instance)" child under
	        // the root is destroyed, possibly the group just built. The material is not recorded.
	        if (l.Key.Contains("Instance"))
	        {
	            if (o.transform.Find("Default-Material (Instance)"))
	            {
	                Destroy(o.transform.Find("Default-Material (Instance)").gameObject);
                    i--;
                }	            
                continue;
            }
	        if (!returnMaterial.ContainsKey(l.Key))
                returnMaterial.Add(l.Key, l.Value);              
	    }
        o.transform.parent = transform;
	}      
}
