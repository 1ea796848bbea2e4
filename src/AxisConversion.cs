/*
 * Wraps a model in a new parent object. The parent's origin sits under the centre of the model's
 * rendered bounds, and its box collider matches those bounds. An optional layer code then adjusts
 * either the collider or the model.
 */
using UnityEngine;

/// <summary>
/// 模型转换
/// </summary>
public class AxisConversion
{

    /// <summary>
    /// 重新定义模型中心点为物体中心点
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="layer"></param>
    /// <returns></returns>
    public static GameObject ResetCenterPosition(GameObject obj, string layer = null)
    {
        GameObject _container = new GameObject();
        obj.transform.SetParent(_container.transform);

        _container.transform.position = obj.transform.position;
        _container.tag = obj.tag;

        Transform tsf = _container.transform;

        Vector3 position = tsf.position;
        Quaternion rotation = tsf.rotation;
        Vector3 localScale = tsf.localScale;

        tsf.position = Vector3.zero;
        tsf.rotation = Quaternion.Euler(Vector3.zero);
        tsf.localScale = Vector3.one;
        // Old colliders under the container are removed so the added box is the only one; Destroy
        // takes effect at the end of the frame.
        Collider[] colliders = tsf.GetComponentsInChildren<Collider>();
        foreach (Collider o in colliders)
        {
            Object.Destroy(o);
        }
        Vector3 center = Vector3.zero;
        Renderer[] renderers = tsf.GetComponentsInChildren<Renderer>();
        foreach (Renderer o in renderers)
        {
            center += o.bounds.center;
        }
        // The average of all renderer centres seeds the bounds, so that point stays inside the box
        // even when renderers whose names contain "bashou" are skipped.
        center /= renderers.Length;
        Bounds bounds = new Bounds(center, Vector3.zero);
        foreach (Renderer o in renderers)
        {
            if (!o.name.Contains("bashou"))
            {
                bounds.Encapsulate(o.bounds);
            }
        }
        Vector3 Temp = bounds.center - tsf.position;
        BoxCollider mBoxCollider = _container.AddComponent<BoxCollider>();
        mBoxCollider.center = new Vector3(Temp.x - position.x, Temp.y, Temp.z - position.z);
        mBoxCollider.size = bounds.size;
        // Example with the model at the origin and bounds centred at (1, 0.5, 2): the container
        // stays at the origin and the model moves to local (-1, 0, -2), which puts the bounds
        // centre over the container origin.
        _container.transform.position = new Vector3(Temp.x - mBoxCollider.center.x, obj.transform.position.y, Temp.z - mBoxCollider.center.z);
        obj.transform.localPosition = -new Vector3(mBoxCollider.center.x, 0, mBoxCollider.center.z);
        // Raising the centre by half the height puts the bottom of the box at the container
        // origin; layer "2" mirrors the box below instead.
        mBoxCollider.center = new Vector3(0, mBoxCollider.size.y / 2, 0);
        if (layer != null)
        {
            switch (layer)
            {
                case "1":
                    mBoxCollider.center = new Vector3(0, mBoxCollider.size.y / 2, 0);
                    break;
                case "2":
                    mBoxCollider.center = new Vector3(0, -mBoxCollider.size.y / 2, 0);
                    break;
                case "3":
                    mBoxCollider.center = new Vector3(0, mBoxCollider.size.y / 2, 0);
                    break;
                case "52":
                    obj.transform.localScale = Vector3.one;
                    obj.transform.Translate(0, 0, 0.3f);
                    obj.transform.Rotate(0,180,0);
                    break;
            }
        }
        return _container.gameObject;
    }
}
