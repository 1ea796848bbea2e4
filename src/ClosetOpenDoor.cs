/*
 * Animates closet doors opening and closing in response to selection and UI click events.
 * Selecting a door builds its DoorData in a static dictionary shared by all instances. It picks a
 * hinge side from where the handle sits and parents four pivot objects to the door. A click flips
 * the state and installs a per-frame closure that UpdateHdl runs every frame. Each closure moves
 * the door one step per frame (one degree, or a hundredth of its width for frame doors) and counts
 * steps in lerpT, so a reversed click resumes from the current step.
 */
using Alchemy;
using UnityEngine;
using System.Collections.Generic;
using System;

public class ClosetOpenDoor
{
    /// <summary>
    /// OpenOrClose toggles by comparing the state with 0, so Close must stay 0.
    /// </summary>
    public enum DoorState
    {
        Close = 0,
        Open = 1
    } 

    /// <summary>
    /// Chosen from the openDir string inside the closure; it selects the pivot index and the
    /// rotation axis.
    /// </summary>
    public enum DirType
    {
        LEFT = 0,
        RIGHT = 1,
        UP = 2,
        DOWN = 3
    }

    /// <summary>
    /// Per-door animation state, created once per door by SelectedDoor and kept in dicDoorData.
    /// </summary>
    public class DoorData
    {
        /// <summary>
        /// Number of steps currently applied: 0 is fully closed, 100 fully open for left/right and
        /// 90 for up/down.
        /// </summary>
        public int lerpT = 0;
        public LerpFunc func = null;
        public DoorState state;
        /// <summary>
        /// Must be exactly "left", "right", "up" or "down"; any other value leaves lerpRange
        /// unchanged and matches no case in the closure.
        /// </summary>
        public string openDir = null;
        /// <summary>
        /// Holds openDir while the door is open and null while closed, so mSetOpenDir cannot change
        /// the direction of an opened door.
        /// </summary>
        public string oldDir = null;
        /// <summary>
        /// Index 0 is the per-frame step used while closing and index 1 the step used while
        /// opening; filled by GetLerpDir.
        /// </summary>
        public int[] lerpRange = new int[2];
        /// <summary>
        /// Pivot objects in the order left, right, up, down, matching the indices used in the
        /// closure.
        /// </summary>
        public GameObject[] rotateP = new GameObject[4] ;
    }

    public delegate void LerpFunc();
    /// <summary>
    /// Static, so every ClosetOpenDoor instance reads and animates the same set of doors.
    /// </summary>
    static Dictionary<GameObject, DoorData> dicDoorData = new Dictionary<GameObject, DoorData>();

    public GameObject curtDoor;

    /// <summary>
    /// Destroyed doors are queued here and removed after the update loop, because removing from the
    /// dictionary while enumerating Values would throw.
    /// </summary>
    static List<GameObject> DeletePrepare = new List<GameObject>();

    /// <summary>
    /// Each instance adds its own handlers to these static events, so every constructed instance
    /// reacts to every event.
    /// </summary>
    public ClosetOpenDoor()
    {
        UFrame.UpdateEvt += UpdateHdl;

        UI_OpenDoor.doorDir += mSetOpenDir;
        UI_OpenDoor.ClickEvt += ClickOpen;
        UI_OpenDoor.ClickAllEvt += ClickOpenAll;
        SelectionMgr.AddSelectionEvtListener(SelectedDoor,BoxType.Door);
    }

    /// <summary>
    /// Applies a UI-chosen direction to the current door only when it already has data; while open
    /// the stored oldDir wins, then lerpRange is recomputed.
    /// </summary>
    public void mSetOpenDir(string str)
    {
        DoorData dd;
        if (dicDoorData.TryGetValue(curtDoor, out dd))
        {
            if (dd.oldDir == null)
            {
                dd.openDir = str;
            }
            else
            {
                dd.openDir = dd.oldDir;
            }
            GetLerpDir(dd);
        }
    }

    /// <summary>
    /// Sets the current door and, on first selection only, computes its hinge side and pivot
    /// objects.
    /// </summary>
    void  SelectedDoor(GameObject doorGroup)
    {
        curtDoor = doorGroup;

        if (!dicDoorData.ContainsKey(doorGroup))
        {
            DoorData dd = new DoorData();

            GameObject handle = SerachHandle(doorGroup);

            SidePos doorSide = Alchemy.ClosetTools.GetSidePos(doorGroup);

            SidePos handleSide = default(SidePos);

            if (handle)
            {
                handleSide = Alchemy.ClosetTools.GetSidePos(handle);
            }

            // Midpoint of the handle's x span; with no handle, handleSide stays default, so this
            // is 0.
            float handelPos = (handleSide.xPlus-handleSide.xMinus)/2 + handleSide.xMinus;

            // Example: door x from 0 to 1 with handle centred at 0.8 gives 0.8 > 0.2, so "left"; a
            // handle nearer xMinus gives "right".
            if(Mathf.Abs(handelPos - doorSide.xMinus) > Mathf.Abs(handelPos - doorSide.xPlus))
                dd.openDir = "left";
            else
                dd.openDir = "right";

            dicDoorData.Add(doorGroup, dd);

            GetLerpDir(dd);

            Quaternion doorRot = doorGroup.transform.rotation;

            // The door position is passed through RoByMtx with the flag set, and its y and z
            // become the plane in which the pivots are placed.
            Vector3 doorPos = Alchemy.SpaceAlgrim.RoByMtx(doorGroup.transform.position, doorRot, true);


            // Left/right pivots sit at the x edges at the door's height; up/down pivots sit at the
            // centre x on the top and bottom edges; each is rotated back by the door's rotation.
            Vector3 pLeft = Alchemy.SpaceAlgrim.RoByMtx(new Vector3(doorSide.xMinus, doorPos.y, doorPos.z), doorRot);
            Vector3 pRight = Alchemy.SpaceAlgrim.RoByMtx(new Vector3(doorSide.xPlus, doorPos.y, doorPos.z), doorRot);
            Vector3 pUp = Alchemy.SpaceAlgrim.RoByMtx(new Vector3((doorSide.xMinus + doorSide.xPlus)/2, doorSide.yPlus, doorPos.z), doorRot);
            Vector3 pDown = Alchemy.SpaceAlgrim.RoByMtx(new Vector3((doorSide.xMinus + doorSide.xPlus) / 2, doorSide.yMinus, doorPos.z), doorRot);

            GameObject roL = new GameObject("roL");
            roL.transform.position = pLeft;
            // Parenting keeps each pivot moving with the door, so later rotations stay around the
            // door's own edge.
            roL.transform.SetParent(doorGroup.transform);

            GameObject roR = new GameObject("roR");
            roR.transform.position = pRight;
            roR.transform.SetParent(doorGroup.transform);

            GameObject roU = new GameObject("roU");
            roU.transform.position = pUp;
            roU.transform.SetParent(doorGroup.transform);

            GameObject roD = new GameObject("roD");
            roD.transform.position = pDown;
            roD.transform.SetParent(doorGroup.transform);

            dd.rotateP[0] = roL;
            dd.rotateP[1] = roR;
            dd.rotateP[2] = roU;
            dd.rotateP[3] = roD;
      }
    }

    /// <summary>
    /// Left and up close with +1 and open with −1; right and down use the opposite signs, so
    /// opening turns the door away from its hinge.
    /// </summary>
    void GetLerpDir(DoorData dd)
    {
        if (dd.openDir == "left")
        {
            dd.lerpRange[0] = 1;
            dd.lerpRange[1] = -1;
        }
        if (dd.openDir == "right")
        {
            dd.lerpRange[0] = -1;
            dd.lerpRange[1] = 1;
        }
        if (dd.openDir == "up")
        {
            dd.lerpRange[0] = 1;
            dd.lerpRange[1] = -1;
        }
        if (dd.openDir == "down")
        {
            dd.lerpRange[0] = -1;
            dd.lerpRange[1] = 1;
        }
    }

	void UpdateHdl()
    {
        foreach (var dd in dicDoorData.Values)
        {
            if (dd.func != null)
            {
                dd.func();
            }
        }
        

        // Removal happens only after every closure has run this frame.
        foreach (var item in DeletePrepare)
        {
            dicDoorData.Remove(item);
        }

    }

    void ClickOpen()
    {
        OpenOrClose(curtDoor);
    }

    void ClickOpenAll()
    {
        for (int i = 0; i < UI_OpenDoor.doorList.Count; i++)
        {
            OpenOrClose(UI_OpenDoor.doorList[i]);
        }
    }

    /// <summary>
    /// Flips a door's state and installs the closure that UpdateHdl steps each frame; it works on
    /// doors that were never selected.
    /// </summary>
    void OpenOrClose(GameObject door)
    {
        // The parent's box type decides whether left/right doors slide (Frame) or rotate.
        BoxData bd = Alchemy.ClosetTools.GetData(door.transform.parent.gameObject);

        BoxCollider bc = door.GetComponent<BoxCollider>();
        Vector3 doorScale = door.transform.localScale;
        Vector3 doorSize = bc.size;
        // World width of the door along x: local scale times collider size.
        float xDoor = doorScale.x * doorSize.x;

        

        BoundsLine.CancelLastDraw();

        DoorData dd = null;

        if (dicDoorData.ContainsKey(door))
        {
            dd = dicDoorData[door];
        }
        else
        {
            // Builds data for an unselected door while restoring the current selection afterwards.
            GameObject prevDoor = curtDoor;
            SelectedDoor(door);
            curtDoor = prevDoor;
            dd = dicDoorData[door];
        }

        dd.state = (0 == dd.state)?DoorState.Open:DoorState.Close;
        
       if(dd.state == DoorState.Open)
        {
            dd.oldDir = dd.openDir;
        }
       else if(dd.state == DoorState.Close)
        {
            dd.oldDir = null;
        }

        // Replaces any previous closure; lerpT is kept, so clicking mid-motion reverses from the
        // current step rather than restarting.
        dd.func = () => {

            // Unity's destroyed-object check: a deleted door queues its key for removal instead of
            // being moved.
            if (!door)
            {
                DeletePrepare.Add(door);
                return;
            }

            GameObject rotateP = null;

         DirType tempDir = DirType.LEFT;
            switch (dd.openDir)
            {
                case "right":
                    rotateP = dd.rotateP[1];
                    tempDir = DirType.RIGHT;
                    break;
                case "left":
                    rotateP = dd.rotateP[0];
                    tempDir = DirType.LEFT;
                    break;
                case "up":
                    rotateP = dd.rotateP[2];
                    tempDir = DirType.UP;
                    break;
                case "down":
                    rotateP = dd.rotateP[3];
                    tempDir = DirType.DOWN;
                    break;
            }

            switch (dd.state)
            {
                case DoorState.Close:

                    // Closing undoes one step per frame until lerpT returns to 0.
                    if (dd.lerpT > 0)
                    {
                            switch (tempDir)
                            {
                                case DirType.LEFT:
                                    if (bd.type == BoxType.Frame)
                                    {
                                        FrameDoorMoving(door, xDoor, dd.lerpRange[0]);
                                    }
                                    else
                                    {
                                        door.transform.RotateAround(rotateP.transform.position, Vector3.up, dd.lerpRange[0]);
                                    }
                                    break;
                                case DirType.RIGHT:
                                    if (bd.type == BoxType.Frame)
                                    {
                                        FrameDoorMoving(door, xDoor, dd.lerpRange[0]);
                                    }
                                    else
                                    {
                                        door.transform.RotateAround(rotateP.transform.position, Vector3.up, dd.lerpRange[0]);
                                    }
                                    break;
                                case DirType.UP:
                                    // Up/down doors turn about the pivot's forward axis instead of
                                    // world up.
                                    door.transform.RotateAround(rotateP.transform.position, rotateP.transform.forward, dd.lerpRange[0]);
                                    break;
                                case DirType.DOWN:
                                    door.transform.RotateAround(rotateP.transform.position, rotateP.transform.forward, dd.lerpRange[0]);
                                    break;
                            }

                        dd.lerpT--;
                    }

                    break;
                case DoorState.Open:

                    // Opening adds one step per frame: 100 steps (degrees) for left/right, capped
                    // at 90 for up/down.
                    if (dd.lerpT < 100)
                    {
                        switch (tempDir)
                        {
                            case DirType.LEFT:
                                if (bd.type == BoxType.Frame)
                                {
                                    FrameDoorMoving(door, xDoor, dd.lerpRange[1]);
                                }
                                else
                                {
                                    door.transform.RotateAround(rotateP.transform.position, Vector3.up, dd.lerpRange[1]);
                                }
                                dd.lerpT++;
                                break;
                            case DirType.RIGHT:
                                if (bd.type == BoxType.Frame)
                                {
                                    FrameDoorMoving(door, xDoor, dd.lerpRange[1]);
                                }
                                else
                                {
                                    door.transform.RotateAround(rotateP.transform.position, Vector3.up, dd.lerpRange[1]);
                                }
                                dd.lerpT++;
                                break;
                            case DirType.UP:
                                if (dd.lerpT < 90)
                                {
                                    door.transform.RotateAround(rotateP.transform.position, rotateP.transform.forward, dd.lerpRange[1]);
                                    dd.lerpT++;
                                }
                                break;
                            case DirType.DOWN:
                                if (dd.lerpT < 90)
                                {
                                    door.transform.RotateAround(rotateP.transform.position, rotateP.transform.forward, dd.lerpRange[1]);
                                    dd.lerpT++;
                                }
                                break;
                        }
                    }

                    break;
            }
        };
    }

    /// <summary>
    /// Here lerpT is the ±1 step, not the counter; each call slides xDoor × 0.01 along the door's
    /// right axis, so 100 steps move one full width, and nothing moves when the stored frame
    /// position x is not positive.
    /// </summary>
    void FrameDoorMoving(GameObject door,float xDoor,float lerpT)
    {
        if (FrameDoorCreator.posFrameDoor[door].x > 0)
        {
            door.transform.position += door.transform.right * lerpT * xDoor * 0.01f;
        }
    }

    /// <summary>
    /// Returns two points offset from the closet centre along its right axis, using the closet's
    /// position x, its collider size and half the door width.
    /// </summary>
    List<Vector3> GetLRLimit(Transform closet, Vector3 door_scale, Vector3 door_size)
    {
        List<Vector3> lrPos = new List<Vector3>();

        Vector3 doorPos = closet.position;
        //柜体的size
        Vector3 closetSize = closet.GetComponent<BoxCollider>().size;

        Vector3 limitPos_L = closet.transform.position - closet.transform.right * (doorPos.x * closetSize.x * 0.5f + door_scale.x * door_size.x * 0.5f);
        Vector3 limitPos_R = closet.transform.position + closet.transform.right * (doorPos.x * closetSize.x * 0.5f - door_scale.x * door_size.x * 0.5f);

        lrPos.Add(limitPos_L);
        lrPos.Add(limitPos_R);

        return lrPos;
    }

    /// <summary>
    /// 搜索到门把手
    /// </summary>
    GameObject SerachHandle(GameObject obj)
    {
        // Only direct children are searched; the first whose name has an underscore-separated part
        // equal to "handle" in any case wins, e.g. "door_Handle_01".
        foreach (Transform child in obj.transform)
        {
            if (System.Array.Exists(child.name.Split('_'), s => s.ToLower() == "handle"))
            {
                return child.gameObject;
            }
        }
        return null;
    }
}
