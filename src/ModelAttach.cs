/*
 * Snaps an object against nearby surfaces. It can first turn the object to face a surface under
 * the mouse. It then casts rays outward from the four horizontal corners of its box collider and
 * slides it toward the surface hit by the first corner in the order H, E, F, G, keeping a small
 * gap. Only x and z change, and the result carries the normal of the surface hit.
 */
using UnityEngine;
using DG.Tweening;

public class ModelAttach
{
    private static readonly float gap = 0.01f;//0.01防止由于精度差造成的穿透

    /// <summary>
    /// 吸附计算方法
    /// </summary>
    /// <param name="trans">被吸附物体的transform</param>
    /// <param name="layerMask">射线检测层</param>
    /// <param name="attachDistanse">计算吸附距离</param>
    /// <param name="isChangeDirection">是否需要重计算方向</param>
    /// <returns></returns>
    public static AttachInfo ATC(Transform trans, int layerMask, float attachDistanse, bool isChangeDirection = true)
    {
        if (isChangeDirection)
        {
            //摄像机到鼠标的射线与模型的碰撞点
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.MaxValue, 256))
            {
                // Turning happens only when the mouse ray hits within 1.2 units of the object.
                if (Vector3.Distance(hit.point, trans.position) < 1.2f)
                {
                    if (hit.normal == -Vector3.forward)
                    {
                        // A normal of exactly -forward gets an explicit 180 degree turn about y,
                        // since FromToRotation between opposite vectors has no unique axis.
                        trans.rotation = new Quaternion(0, 1, 0, 0);
                    }
                    else
                    {
                        //获取碰撞点法线与Z轴的角度差
                        trans.rotation = Quaternion.FromToRotation(Vector3.forward, hit.normal);
                    }
                }
            }
        }
        BoxCollider boxCol = trans.GetComponent<BoxCollider>();
        if (boxCol == null)
        {
            Debug.Log("No Collider");
            return null;
        }
        Vector3 ec = boxCol.size / 2;
        Vector3 pos = trans.TransformPoint(boxCol.center);
        // The corners lie at the collider centre's height: F is -x/+z, G +x/+z, H -x/-z and E
        // +x/-z in local terms. Each ray direction points diagonally away from the box.
        Vector3 F = trans.TransformPoint(new Vector3(boxCol.center.x - ec.x, boxCol.center.y, boxCol.center.z + ec.z));
        Vector3 G = trans.TransformPoint(new Vector3(boxCol.center.x + ec.x, boxCol.center.y, boxCol.center.z + ec.z));
        Vector3 H = trans.TransformPoint(new Vector3(boxCol.center.x - ec.x, boxCol.center.y, boxCol.center.z - ec.z));
        Vector3 E = trans.TransformPoint(new Vector3(boxCol.center.x + ec.x, boxCol.center.y, boxCol.center.z - ec.z));
        Vector3 dir_F = (F - G).normalized + (F - H).normalized;
        Vector3 dir_G = (G - F).normalized + (G - E).normalized;

        Vector3 dir_H = -dir_G;
        Vector3 dir_E = -dir_F;

        RaycastHit hit_F;
        RaycastHit hit_G;
        RaycastHit hit_H;
        RaycastHit hit_E;
        bool bl_F = false;
        bool bl_G = false;
        bool bl_H = false;
        bool bl_E = false;

        //获取物体四个角向外发射的射线碰撞点
        bl_F = Physics.Raycast(F, dir_F, out hit_F, attachDistanse, layerMask);
        bl_G = Physics.Raycast(G, dir_G, out hit_G, attachDistanse, layerMask);
        bl_H = Physics.Raycast(H, dir_H, out hit_H, attachDistanse, layerMask);
        bl_E = Physics.Raycast(E, dir_E, out hit_E, attachDistanse, layerMask);

        if (bl_H)
        {
            // Hit distance times the cosine of the angle to the normal gives the perpendicular
            // distance from corner to surface, and the object moves that far along the normal,
            // less the 0.01 margin. Example: a hit at 0.2 at 45 degrees gives 0.141, so the object
            // moves 0.131.
            Vector3 Post = pos - (hit_H.normal * (hit_H.distance * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(hit_H.normal, dir_G)) - gap));
            // The new x and z come from the collider centre; height stays unchanged.
            trans.position = new Vector3(Post.x, trans.position.y, Post.z);
            return new AttachInfo(hit_H.normal);
        }
        else if (bl_E)
        {
            Vector3 Post = pos - (hit_E.normal * (hit_E.distance * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(hit_E.normal, dir_F)) - gap));
            trans.position = new Vector3(Post.x, trans.position.y, Post.z);
            return new AttachInfo(hit_E.normal);
        }
        else if (bl_F)
        {
            Vector3 Post = pos - (hit_F.normal * (hit_F.distance * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(hit_F.normal, dir_H)) - gap));
            trans.position = new Vector3(Post.x, trans.position.y, Post.z);
            return new AttachInfo(hit_F.normal);
        }
        else if (bl_G)
        {
            Vector3 Post = pos - (hit_G.normal * (hit_G.distance * Mathf.Cos(Mathf.Deg2Rad * Vector3.Angle(hit_G.normal, dir_E)) - gap));
            trans.position = new Vector3(Post.x, trans.position.y, Post.z);
        }

        return new AttachInfo(hit_G.normal);
    }

    public class AttachInfo
    {
        /// <summary>
        /// 碰撞物体法线向量
        /// </summary>
        Vector3 normal;
        public AttachInfo(Vector3 normal)
        {
            this.normal = normal;
        }
    }
}
