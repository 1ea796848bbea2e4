/*
 * Fits a downloaded door model into the frame that was selected when the download was confirmed.
 * ConfirmHdl stores that frame and requests the model, and LoadCpl scales the door to half the
 * bottom board's width, the height above that board and a depth of 0.02. It then stands the door
 * on the board and adds a second copy beside it. dicFrameDoor records the doors made for each
 * frame, so a later load destroys them first, and posFrameDoor keeps each door's local position
 * inside the frame.
 */
using Alchemy;
using System.Collections.Generic;
using UnityEngine;

public class FrameDoorCreator
{
    public static Dictionary<GameObject, Vector3> posFrameDoor = new Dictionary<GameObject, Vector3>();
    Dictionary<GameObject, GameObject[]> dicFrameDoor = new Dictionary<GameObject, GameObject[]>();
    public FrameDoorCreator()
    {
        YiMenMgr.DownYiMen += ConfirmHdl;
        UFrame.UpdateEvt += UpDateHdl;
    }

    void UpDateHdl()
    {
    }

    void ConfirmHdl(int modelID, EnumList.Shannumber number)
    {
        if (!SelectionMgr.selectedFrame)
        {
            CommonUtils.SetTips(true, "请选择框架");
            return;
        }
        GameObject targetFrame = SelectionMgr.selectedFrame;
        // The frame is captured now and handed over through loadFrame, so the callback uses the
        // frame selected at confirm time even if the selection changes before it runs.
        AssetDownloadMgr.LoadModel(script.common.IUrl.goods_info + modelID, (door, dep) =>
        {
            loadFrame = targetFrame;
            LoadCpl(door, dep);
        });
    }

    GameObject loadFrame;

    void LoadCpl(GameObject door, object dep)
    {
        int t = ClosetTools.NTL("Board");
        door.transform.rotation = Quaternion.identity;
        door.layer = t;

        BoxData doorData = ClosetTools.GetData(door);
        doorData.lockSizePos = true;
        GameObject frame = loadFrame;
        // If the frame was destroyed before the model arrived, Unity's null check is true and the
        // new door is discarded.
        if (frame == null)
        {
            Object.Destroy(door);
            return;
        }
        Quaternion origRotation = frame.transform.rotation;

        //判断是否已经添加了一个门框对象
        Init_KeyPair(frame);
        //获取底封板
        Transform difengban = frame.transform.Find("difengban");

        Vector3 setDoorWHD = frame.GetComponent<Collider>().bounds.size;
        setDoorWHD = SpaceAlgrim.RoByMtx(setDoorWHD, origRotation, true, true);
        Vector3 b = difengban.GetComponent<Collider>().bounds.size;
        b = SpaceAlgrim.RoByMtx(b, origRotation, true, true);
        // Usable height is the frame height minus the bottom board's height minus the gap between
        // the two lower faces; a frame of 2.0, a board of 0.05 and a 0.1 gap give 1.85.
        setDoorWHD.y = setDoorWHD.y - b.y - (difengban.gameObject.GetSidePos(true).yMinus - frame.GetSidePos(true).yMinus);

        Vector3 ds = door.transform.localScale;
        FrameSize fs = door.CalculateFrameSize();
        UFrame.ZDebug(fs.size, fs.offset, "___bef");
        // fs.size divided by the current scale is the model's size per unit of scale, so target
        // size over it gives the new scale: a 0.4 target with size 0.8 at scale 2 gives scale 1.
        ds.x = (b.x / 2f) / (fs.size.x / ds.x);
        ds.y = setDoorWHD.y / (fs.size.y / ds.y);
        ds.z = (0.02f) / (fs.size.z / ds.z);
        door.transform.localScale = ds;
        fs = door.CalculateFrameSize();
        UFrame.ZDebug(fs.size, fs.offset, "___aft");
        //定位
        SidePos bet = difengban.gameObject.GetSidePos(true);

        Vector3 origPos = new Vector3();
        // The door's centre is the bottom board's minimum x and z corner plus half the door size,
        // and y is the board's top face plus half the door height, so the door stands on the
        // board.
        origPos.x = bet.xMinus + fs.size.x / 2;
        origPos.y = bet.yPlus + fs.size.y / 2;
        origPos.z = bet.zMinus + fs.size.z / 2;
        door.transform.position = SpaceAlgrim.RoByMtx(origPos, origRotation, false, false);
        door.transform.rotation = origRotation;
        //以下处理镜像(左右平开门)
        if (!doorData.hasClone)
        {
            //创建镜像
            GameObject clone = MonoBehaviour.Instantiate(door);
            BoxData cloneData = new BoxData();
            cloneData.type = BoxType.DoorFrame;
            cloneData.hasClone = door;
            cloneData.box = clone;
            cloneData.lockSizePos = true;
            ClosetTools.dicClosets.Add(clone, cloneData);
            clone.transform.rotation = origRotation;
            // Shifting by one door width and depth puts the copy directly beside the original.
            origPos.x += fs.size.x;
            origPos.z += fs.size.z;
            clone.transform.position = SpaceAlgrim.RoByMtx(origPos, origRotation, false, false);
            doorData.hasClone = clone;
            clone.transform.SetParent(frame.transform);
            posFrameDoor.Add(clone, clone.transform.localPosition);
            clone.layer = t;

            ReloadKeyPair(frame, door, clone);
        }

        door.transform.SetParent(frame.transform);
        // The local position is read after parenting, so it is relative to the frame.
        posFrameDoor.Add(door, door.transform.localPosition);
    }

    /// <summary>
    /// If the frame already has an entry, every recorded door is removed from posFrameDoor and
    /// dicClosets and destroyed, so a new load replaces the old pair; empty slots are skipped.
    /// </summary>
    void Init_KeyPair(GameObject frame)
    {
        if (!dicFrameDoor.ContainsKey(frame))
        {
            dicFrameDoor.Add(frame, new GameObject[2]);
        }
        else
        {
            foreach (GameObject item in dicFrameDoor[frame])
            {
                if (ReferenceEquals(item, null)) continue;
                posFrameDoor.Remove(item);
                ClosetTools.dicClosets.Remove(item);
                Object.Destroy(item);
            }
        }
    }

    /// <summary>
    /// 重新构造钥匙对
    /// </summary>
    /// <param name="frame"></param>
    /// <param name="doors"></param>
    void ReloadKeyPair(GameObject frame, params GameObject[] doors)
    {
        Init_KeyPair(frame);

        // The array is sized by the number of doors passed, not fixed at the two slots created
        // above.
        dicFrameDoor[frame] = new GameObject[doors.Length];
        int t = 0;
        foreach (var item in doors)
        {
            dicFrameDoor[frame][t] = item;
            t++;
        }
    }
}
