/*
 * Implements a floor picker that lists every floor from a minimum to a maximum id, skipping 0, so
 * ids run …, -2, -1, 1, 2, …. Init takes the range from UIFloorData and copies it into the static
 * Message_Deal.floorMinID/floorMaxID, or reads those statics when no such data is given. The add
 * and delete handlers change those statics directly. Floor changes are announced through
 * OnFlooeID, an OnChangeFloor message with a display label. They are also passed to
 * SystemEvt.mBackMoreHouse as BUILD or DEL.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIFloor : UIBase {
    public Button newFloorBtn;
    public Button newBasementBtn;
    public GameObject m_FloorObj;
    public GameObject go;
    private RectTransform m_floorBg;
    private RectTransform m_ContentRect;
    public GameObject m_content;
    private UIFloorData mMyData;
    private int minID;
    private int maxID;
    public GameObject m_bg;

    public override bool Init(UIData data) {
        // A null or differently typed data object goes to the else branch, which reuses the range
        // last stored in Message_Deal.
        mMyData = data as UIFloorData;
        if (mMyData != null) {
            minID = mMyData.m_MinID;
            maxID = mMyData.m_MaxID;
            Message_Deal.floorMaxID = maxID;
            Message_Deal.floorMinID = minID;
        } else {
            minID = Message_Deal.floorMinID;
            maxID = Message_Deal.floorMaxID;
        }

        return true;
    }

    protected override void Start() {
        base.Start();
        m_floorBg = m_FloorObj.GetComponent<RectTransform>();
        m_ContentRect = m_content.GetComponent<RectTransform>();
        newFloorBtn.onClick.AddListener(OnNewFloor);
        newBasementBtn.onClick.AddListener(OnNewBaseMent);
        UIEventTriggerListener.Get(m_bg).onClick = OnClose;
        // OrderMgr.floorID is a string; it must hold an integer or int.Parse throws before the
        // current floor is announced.
        OnFloor(minID, maxID, int.Parse(OrderMgr.floorID));
    }

    private void OnClose(GameObject go = null) {
        CommInter.OnCloseWindow(PanelName.UIFloor, true);
    }

    private void OnNewBaseMent() {
        // Adding a basement lowers the shared minimum by one, for example -1 becomes -2, then
        // announces, builds and closes.
        Message_Deal.floorMinID--;
        OnFlooeID(Message_Deal.floorMinID);
        script.common.SystemEvt.mBackMoreHouse(Message_Deal.floorMinID.ToString(), RegainHouseMgr.LayerType.BUILD);
        OnClose();
    }

    /// <summary>
    /// 新建楼层
    /// </summary>
    private void OnNewFloor() {
        // Adding a floor raises the shared maximum by one, for example 3 becomes 4, and that new
        // floor becomes the current one.
        Message_Deal.floorMaxID++;
        OnFlooeID(Message_Deal.floorMaxID);
        script.common.SystemEvt.mBackMoreHouse(Message_Deal.floorMaxID.ToString(), RegainHouseMgr.LayerType.BUILD);
        OnClose();
    }

    private void OnFloor(int m_minIndex, int m_maxIndex, int m_currIndex = 1) {
        // Number of rows, with floor 0 left out. Example: min -2, max 3 gives 2 + 3 = 5 rows (3,
        // 2, 1, -1, -2); min 0, max 3 gives 3.
        int count = m_minIndex == 0 ? m_maxIndex : Math.Abs(m_minIndex) + m_maxIndex;

        // Background is two rows of 30 taller than the list plus 6; with 5 rows the background is
        // 216 high and the content 150.
        m_floorBg.sizeDelta = new Vector2(m_floorBg.sizeDelta.x, ((count + 2) * 30) + 6);
        m_ContentRect.sizeDelta = new Vector2(m_ContentRect.sizeDelta.x, count * 30);
        // Rows are built from highest to lowest so upper floors appear first; 0 is skipped because
        // there is no floor zero.
        for (int i = m_maxIndex; i >= m_minIndex; i--) {
            if (i == 0) {
                continue;
            }
            GameObject obj = Instantiate(go, m_content.transform) as GameObject;
            obj.SetActive(true);
            // The row's name holds the floor id as text; OnDel (through the button's parent) and
            // OnFloorClicked parse it back.
            obj.name = i.ToString();
            Text m_text = obj.transform.Find("Label").GetComponent<Text>();
            Button m_btn = obj.transform.Find("del").GetComponent<Button>();
            if (i > 0) {
                m_text.text = i + "层";
            } else if (i < 0) {
                m_text.text = "负" + Mathf.Abs(i) + "层";
            }
            obj.name = i.ToString();
            // Floor 1 has its delete button hidden, so it can never be deleted from this list.
            if (i == 1) {
                m_btn.gameObject.SetActive(false);
            } else {
                UIEventTriggerListener.Get(m_btn.gameObject).onClick = OnDel;
            }
            UIEventTriggerListener.Get(obj).onClick = OnFloorClicked;
        }

        OnFlooeID(m_currIndex);
    }

    private void OnDel(GameObject go) {
        int floorIndex = int.Parse(go.transform.parent.name);
        // Only deleting an end floor shrinks the shared range, compared with the minID/maxID read
        // in Init; a middle floor is only sent as DEL.
        if (floorIndex == minID) {
            Message_Deal.floorMinID++;
        } else if (floorIndex == maxID) {
            Message_Deal.floorMaxID--;
        }

        script.common.SystemEvt.mBackMoreHouse(floorIndex.ToString(), RegainHouseMgr.LayerType.DEL);
        OnClose(null);
    }

    /// <summary>
    /// 每层楼点击
    /// </summary>
    private void OnFloorClicked(GameObject go) {
        // Compared as strings, so the row name and OrderMgr.floorID must be formatted the same way
        // to match.
        if (OrderMgr.floorID == go.name)//当前层不需要点击
        {
            return;
        }
        OnFlooeID(int.Parse(go.name));
        script.common.SystemEvt.mBackMoreHouse(go.name, RegainHouseMgr.LayerType.BUILD);
    }

    /// <summary>
    /// Label rules: 3 gives "3层", -2 gives "负2层", and 0 gives an empty label; the id is sent
    /// alongside the label.
    /// </summary>
    public static void OnFlooeID(int m_id) {
        string m_str = string.Empty;
        if (m_id > 0) {
            m_str = m_id + "层";
        } else if (m_id < 0) {
            m_str = "负" + Mathf.Abs(m_id) + "层";
        }
        GameMessage<MessageDef.OnChangeFloor>.Dispatch(new MessageDef.OnChangeFloor() { arg_str = m_str, arg_index = m_id });
    }
}

public class UIFloorData : UIData {
    public int m_MinID;
    public int m_MaxID;
    public UIFloorData(int minId, int maxId) {
        m_MinID = minId;
        m_MaxID = maxId;
    }
}
