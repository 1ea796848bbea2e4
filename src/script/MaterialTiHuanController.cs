/*
 * Moves every object under a given root that has a MeshFilter onto layer 13, skipping any object
 * named rayParent, and stops and disables its HOTween_NoRotation if it has one. plane is a static
 * slot filled by BuildFloor.
 */
using script.common;
using UnityEngine;

namespace script 
{
    public class MaterialTiHuanController
    {
        public static GameObject plane = null;

        public static void ChildObjMaterialController(GameObject obj)
        {


            Transform[] childs = obj.GetComponentsInChildren<Transform>();
            if (obj.GetComponentsInChildren<MeshFilter>() == null) return;
            foreach (MeshFilter t in obj.GetComponentsInChildren<MeshFilter>())
            {
                MeshFilter tfilter = t as MeshFilter;
                SetLayer(tfilter.transform);
            }
        }

        private static void SetLayer(Transform obj)
        {
            // Only the object named rayParent is skipped; its own mesh-bearing children still
            // reach SetLayer through the caller's loop.
            if (obj.name == "rayParent") return;
            obj.gameObject.layer = 13;
            if (obj.GetComponent<HOTween_NoRotation>())
            {
                HOTween_NoRotation notationScript = obj.GetComponent<HOTween_NoRotation>();
                notationScript.speed = 0f;
                notationScript.enabled = false;
            }
        }

    }
}
