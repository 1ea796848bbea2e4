using System.Collections.Generic;
using UnityEngine;

public class CheckData
{
    public GameObject box;
    public RaycastHit lHit;
    public RaycastHit rHit;
    public RaycastHit uHit;
    public RaycastHit dHit;
    public RaycastHit fHit;
    public RaycastHit bHit;
    public float minAxis;
    public Vector3 rayPos;
    public Collider bounds;
}

public class BoxData
{
    /// <summary>
    /// 板子名
    /// </summary>
    public string name;
    /// <summary>
    /// 板子
    /// </summary>
    public GameObject box; //板子
    /// <summary>
    /// 板子最开始的中心点与边缘的最小距离
    /// </summary>
    public float minAxis;
    /// <summary>
    /// 多门扇的板子处理id
    /// </summary>
    public string id;

    /// <summary>
    /// 板子尺寸
    /// </summary>
    public Vector3 oriSize;
    /// <summary>
    /// 类型
    /// </summary>
    public BoxType type = BoxType.Board;
    /// <summary>
    /// 相对位置
    /// </summary>
    public Vector3 oriLocalPos;
    /// <summary>
    /// 缩放大小后的Pos
    /// </summary>
    public Vector3 befScalePos;

    /// <summary>
    /// 板子上移极限
    /// </summary>
    public float upLimit = 0;//板子上移极限
    /// <summary>
    /// 板子下移极限
    /// </summary>
    public float downLimt = 0;//板子下移极限
    /// <summary>
    /// 板子左移极限
    /// </summary>
    public float leftLimit = 0;//板子左移极限
    /// <summary>
    /// 板子右移极限
    /// </summary>
    public float rightLimit = 0;//板子右移极限
    /// <summary>
    /// 板子已经达到最大位置
    /// </summary>
    public bool maxLock = false;

    /// <summary>
    /// 门的板子镜像
    /// </summary>
    public GameObject hasClone;

    /// <summary>
    /// 门的板子上框边板,设置锁定Scale、pos
    /// </summary>
    public bool lockSizePos;

    /// <summary>
    /// 移动方向
    /// </summary>
    public List<string> moveableAxis = new List<string>();
    /// <summary>
    /// 缩放增加的方向
    /// </summary>
    public List<string> sizeAdditionAxis = new List<string>();

    /// <summary>
    /// 板子缩放区间(实际值)
    /// </summary>
    public Vector2 resizeableX = new Vector2();
    public Vector2 resizeableY = new Vector2();
    public Vector2 resizeableZ = new Vector2();

    /// <summary>
    /// 存储子集信息
    /// </summary>
    public Dictionary<GameObject, BoxData> boards = new Dictionary<GameObject, BoxData>();
}
