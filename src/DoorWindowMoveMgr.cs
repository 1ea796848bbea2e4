/*
 * Component whose Start copies the local position of the joint_parent/CL0 child into the public
 * mInitSize.
 */
using AnalyticGeometry2D;
using UnityEngine;
/// <summary>
/// 门窗移动管理器
/// </summary>
public class DoorWindowMoveMgr : MonoBehaviour
{
    Vector3 initPosition;
    Vector3 anagle = Vector3.zero;
    Vector3 offset = Vector3.zero;
    Vector3 scale = Vector3.zero;
    /// <summary>
    /// 取出产品的原始大小，用来修改门窗大小，先暂时用不到
    /// </summary>
    public Vector3 mInitSize = Vector3.zero;
    bool bl;
    GameObject goods;
    string type;
    public bool doorWindowStick;
    private void Start()
    {
        // The prefab must contain this child path; a missing child makes Find return null, and
        // reading localPosition then throws.
        mInitSize = transform.Find("joint_parent/CL0").localPosition;
    }
}
