/*
 * Each instance adds SetScaleValue to the static ScaleOffset action in Start and removes it in
 * OnDestroy, so invoking ScaleOffset reaches every live instance. Only the instance whose
 * GameObject name matches the given name resizes itself.
 */
using System;
using script.common;
using UnityEngine;

public class SetRySize : MonoBehaviour 
{
    public static Action<Vector3, string,GameObject> ScaleOffset;

    public Vector3 initSize;

    //请传入模型整体的缩放和具体零件的名称 先传入名称
    public void SetScaleValue(Vector3 scale, string name,GameObject model)
    {
        if (gameObject.name == name)
        {
                Vector3 ModelSize = model.GetComponent<ModelInfo>().info.size;
                Vector3 ColliderSize = gameObject.GetComponent<MeshFilter>().mesh.bounds.size;
                // X and Z get the same factor: mesh bounds x times scale x, divided by the model's
                // info size x. Y stays as it is.
                float one = ColliderSize.x * scale.x /ModelSize.x;
                transform.localScale = new Vector3(one, transform.localScale.y, one);
                CommonUtils.SetLog("you hen da de wenti");
        }
    }

    private void Start()
    {
        ScaleOffset += SetScaleValue;
    }

    private void OnDestroy()
    {
        ScaleOffset -= SetScaleValue;
    }
}
