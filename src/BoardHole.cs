/*
 * Cuts sink openings into the worktop mesh this component is attached to: for each child whose
 * name contains "chutai" under the given cabinets, a cube sized to that child's collider bounds is
 * subtracted with CSG and then destroyed.
 */
using MeshMakerNamespace;
using System.Collections.Generic;
using UnityEngine;

public class BoardHole : MonoBehaviour
{
    public BoardHole() { }

    public void CreateHole(List<GameObject> objs)
    {
        for (int i = 0; i < objs.Count; i++)
        {
            for (int j = 0; j < objs[i].transform.childCount; j++)
            {
                if (objs[i].transform.GetChild(j).name.Contains("chutai"))
                {
                    GameObject cb = GameObject.CreatePrimitive(PrimitiveType.Cube);
                    cb.transform.SetParent(objs[i].transform.GetChild(j));
                    BoxCollider bc = objs[i].transform.GetChild(j).GetComponent<BoxCollider>();
                    // A child without a collider gets no hole; its cube is removed and the
                    // remaining children and cabinets are still processed.
                    if(bc == null) { Destroy(cb); continue; }
                    cb.transform.localPosition = bc.center;
                    cb.transform.localScale = bc.bounds.size;

                    GetComponent<MeshFilter>().sharedMesh = CSG.Subtract(gameObject, cb, false, false);

                    Destroy(cb);
                }
            }
        }
    }
}
