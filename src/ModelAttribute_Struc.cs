/*
 * Shows editable size fields for a selected object whose attribute type is struct_ditai,
 * struct_hengliang or struct_zhuzi, and rescales that object when the fields change.
 * GetAttributevalue takes the object's BoxCollider size times its local scale times 1000, rounds
 * it, fills three reused OnAttrData entries in X, Z, Y order and opens the UIAttrParts window. On
 * the first call for a new object it subscribes OnAttr_Mess to OnAttr messages. OnAttr_Mess then
 * turns each incoming value back into a local scale, using colliderSize and curreScale from the
 * last GetAttributevalue call. All state is static, so only one object is tracked at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ModelAttribute_Struc
{
    /// <summary>
    /// Shared list that is cleared and refilled in X, Z, Y order on each call; OnAttr_Mess depends
    /// on that order when it reads indices 0, 1 and 2.
    /// </summary>
    private static List<MessageDef.OnAttrData> m_onAttrData = new List<MessageDef.OnAttrData>(3);
    public static GameObject currCubeObj = null;
    public static RuningEnd runingEnd = RuningEnd.End;
    public static UseFunc useFunc = UseFunc.Slider;
    public static FirstSet firstSet = FirstSet.Yes;
    /// <summary>
    /// Collider size times local scale, times 1000, from the last GetAttributevalue call; it is
    /// kept unrounded because OnAttr_Mess divides by it.
    /// </summary>
    public static Vector3 colliderSize = Vector3.zero;

    public enum FirstSet
    {
        Yes,
        No
    }

    public enum RuningEnd
    {
        Runing,
        End
    }

    public enum UseFunc
    {
        Slider,
        Scale
    }

    private static BoxCollider boxCollider;
    private static MessageDef.OnAttr onAttrParts;
    private static MessageDef.OnAttrData onAttrDataX;
    private static MessageDef.OnAttrData onAttrDataZ;
    private static MessageDef.OnAttrData onAttrDataY;
    /// <summary>
    /// Local scale read at the end of GetAttributevalue; OnAttr_Mess multiplies by it, so new sizes
    /// are taken relative to the scale that was current when the fields were filled.
    /// </summary>
    private static Vector3 curreScale;

    private static float length;
    private static float width;
    private static float hight;
    public static void GetModelSize(AttrNameType attrName)
    {
        // In Scale mode the list is dispatched even when GetAttributevalue returns early, and then
        // it carries whatever values were last filled in.
        if (useFunc != UseFunc.Scale) return;
        GetAttributevalue(attrName);
        GameMessage<MessageDef.OnAttr>.Dispatch(new MessageDef.OnAttr()
        {
            arg_ison = true,
            arg_AttrData = m_onAttrData,
            arg_type = attrName,

        });
    }


    public static void OnAttr_Mess(MessageDef.OnAttr arg)
    {
        if (MBaseEvent.Instane.CubeObj == null) return;
        if (useFunc != UseFunc.Slider) return;
        if (MBaseEvent.Instane.CubeObj.GetComponent<BoxCollider>() == null) return;
        // Messages for any other attribute type are ignored, as is any message while in Scale
        // mode.
        if (arg.arg_type != AttrNameType.struct_ditai && arg.arg_type != AttrNameType.struct_hengliang && arg.arg_type != AttrNameType.struct_zhuzi) return;
        float size_x = arg.arg_AttrData[0].arg_value;
        float size_z = arg.arg_AttrData[1].arg_value;
        float size_y = arg.arg_AttrData[2].arg_value;

        // Example: a collider 2 wide at scale 1 gives colliderSize.x 2000; an entered 3000 gives
        // 3000 / 2000 * 1 = 1.5 as the new x scale.
        float scaleValue_x = size_x / colliderSize.x * curreScale.x;
        float scaleValue_z = size_z / colliderSize.z * curreScale.z;
        float scaleValue_y = size_y / colliderSize.y * curreScale.y;
        MBaseEvent.Instane.CubeObj.transform.localScale = new Vector3(scaleValue_x, scaleValue_y, scaleValue_z);
    }

    public static void GetAttributevalue(AttrNameType attrName)
    {
        if (MBaseEvent.Instane.CubeObj == null) return;
        if (MBaseEvent.Instane.CubeObj.GetComponent<BoxCollider>() == null) return;
        // Does nothing while the pointer is over a UI element.
        if (EventSystem.current.IsPointerOverGameObject()) return;
        if (attrName == AttrNameType.struct_ditai || attrName == AttrNameType.struct_hengliang || attrName == AttrNameType.struct_zhuzi)
        {

            // A different object is selected: the collider is cached and the reused data objects
            // are dropped, so they are rebuilt and get fresh ranges below.
            if (currCubeObj != MBaseEvent.Instane.CubeObj)
            {
                boxCollider = MBaseEvent.Instane.CubeObj.GetComponent<BoxCollider>();
                currCubeObj = MBaseEvent.Instane.CubeObj;
                firstSet = FirstSet.Yes;
                onAttrParts = null;
                onAttrDataX = null;
                onAttrDataZ = null;
                onAttrDataY = null;
                // Removing the handler here, before it is added again below, keeps a single
                // subscription when the selection moves between objects.
                GameMessage<MessageDef.OnAttr>.msgHandler -= OnAttr_Mess;
            }
            else
            {
                firstSet = FirstSet.No;
            }

            // Y and Z are worked out separately here, but they are stored in X, Z, Y order further
            // down.
            colliderSize =
                new Vector3(boxCollider.size.x * MBaseEvent.Instane.CubeObj.transform.localScale.x * 1000,
                boxCollider.size.y * MBaseEvent.Instane.CubeObj.transform.localScale.y * 1000,
                boxCollider.size.z * MBaseEvent.Instane.CubeObj.transform.localScale.z * 1000);


            // Only the values shown in the panel are rounded; colliderSize keeps full precision
            // for the scale math.
            var tempColliderSize = new Vector3(Mathf.Round(colliderSize.x), Mathf.Round(colliderSize.y), Mathf.Round(colliderSize.z));
            m_onAttrData.Clear();

            if (onAttrParts == null)
            {
                onAttrParts = new MessageDef.OnAttr();
            }
            if (onAttrDataX == null)
            {
                onAttrDataX = new MessageDef.OnAttrData();
            }
            if (onAttrDataZ == null)
            {
                onAttrDataZ = new MessageDef.OnAttrData();
            }
            if (onAttrDataY == null)
            {
                onAttrDataY = new MessageDef.OnAttrData();
            }

            // All three fields start locked, and only struct_hengliang unlocks them.
            onAttrDataX.arg_onLock = true;
            onAttrDataX.arg_value = tempColliderSize.x;

            onAttrDataZ.arg_onLock = true;
            onAttrDataZ.arg_value = tempColliderSize.z;

            onAttrDataY.arg_onLock = true;
            onAttrDataY.arg_value = tempColliderSize.y;

            if (attrName == AttrNameType.struct_hengliang)
            {
                onAttrDataX.arg_onLock = false;
                onAttrDataZ.arg_onLock = false;
                onAttrDataY.arg_onLock = false;
            }

            // Ranges are set only on the first call for an object: 100 to 30000 for X and Z, 100
            // to 2800 for Y. Later calls keep these on the same data instances.
            if (firstSet == FirstSet.Yes)
            {
                onAttrDataX.arg_minValue = 100;
                onAttrDataX.arg_maxValue = 30000;
                onAttrDataZ.arg_minValue = 100;
                onAttrDataZ.arg_maxValue = 30000;
                onAttrDataY.arg_minValue = 100;
                onAttrDataY.arg_maxValue = 2800;
            }

            m_onAttrData.Add(onAttrDataX);
            m_onAttrData.Add(onAttrDataZ);
            m_onAttrData.Add(onAttrDataY);


            onAttrParts.arg_AttrData = m_onAttrData;
            
            // The window gets the same shared list that later OnAttr messages carry.
            CommInter.OnOpenWindow(PanelName.UIAttrParts, new UIAttrPartsData(onAttrParts, attrName));

            if (firstSet == FirstSet.Yes)
            {
                GameMessage<MessageDef.OnAttr>.msgHandler += OnAttr_Mess;
                firstSet = FirstSet.No;
            }

        }

        // This runs for any attribute type that got past the first three guards, not only the
        // three struct types.
        curreScale = MBaseEvent.Instane.CubeObj.transform.localScale;
    }
}
