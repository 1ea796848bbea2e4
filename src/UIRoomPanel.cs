/*
 * Runs a room-settings panel that loads room types and floor materials from the server and builds
 * a button for each. A room-type button copies its label into the panel's dropdown caption and
 * into an optional caller-supplied text, then broadcasts it as an OnRoomName message. The
 * floor-material grid is built one button per frame. Each thumbnail is downloaded and wired in by
 * the button's child index, and the grid's height is then resized to fit its rows. Picking a
 * material copies its pixels into a tiling texture that the panel owns and shows in its preview.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using DG.Tweening;
using UnityEngine.SceneManagement;
using script.common;

public class UIRoomPanelData : UIData
{
    public Text m_nameText;
    public UIRoomPanelData(Text _nameText)
    {
        m_nameText = _nameText;
    }
}

public class UIRoomPanel : UIBase
{
    /// <summary>
    /// Set by Init, and null when the data passed in is not a UIRoomPanelData.
    /// </summary>
    UIRoomPanelData mMyData;

    public Button m_returnBtn;
    public Button m_materialBtn;
    public GameObject m_materialObj;
    public Transform m_roomTypeGrid;
    public Transform m_roomMaterialGrid;
    private RectTransform m_roomRectTrans;
    /// <summary>
    /// Optional target for the chosen room-type name; clicks test it before writing to it.
    /// </summary>
    private Text m_nameText;
    /// <summary>
    /// The panel's own copy of the chosen floor texture, kept so the previous copy can be destroyed
    /// when a new one is picked.
    /// </summary>
    private Texture2D m_floorTex;

    public override bool Init(UIData data)
    {
        mMyData = data as UIRoomPanelData;
        if (mMyData != null)
        {
            m_nameText = mMyData.m_nameText;
        }
        return true;
    }

    protected override void Start()
    {
        base.Start();
        // Cached here because GetHouseTexture resizes this RectTransform once the material grid is
        // filled.
        m_roomRectTrans = m_roomMaterialGrid.GetComponent<RectTransform>();

        StartCoroutine(BuildTypeBtn(m_roomTypeGrid));
        // The material loader is handed to SystemEvt.StartCoroutineAction instead of this panel's
        // StartCoroutine.
        SystemEvt.StartCoroutineAction.Invoke(GetHouseTexture(m_roomMaterialGrid));
        m_returnBtn.onClick.AddListener(OnReturn);
        m_materialBtn.onClick.AddListener(OnMaterial);
    }

    private void OnMaterial()
    {
        m_materialObj.SetActive(true);
    }
    private void OnReturn()
    {
        m_materialObj.SetActive(false);
    }

    /// <summary> 房间类型按钮 </summary>
    IEnumerator BuildTypeBtn(Transform trans_parent)
    {
        WWW www = new WWW(IUrl.RoomType);
        yield return www;
        // Stays 0 when the request fails, so the grid is still sized for zero items. The non-200
        // exit below returns before the sizing call.
        int m_Count = 0;
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            www.Dispose();
            if (json["code"].ToString() != "200")
            {
                yield break;
            }
            JsonData data = json["data"];
            m_Count = data.Count;
            for (int i = 0; i < m_Count; i++)
            {
                GameObject btn = Singleton<UIManager>.Instance.AddPrefabs(trans_parent.transform, "floor_type_btn", new Vector3(1, 1, 1));
                var _name = data[i]["name"].ToString();
                var getId = data[i]["id"].ToString();
                btn.transform.Find("Text").GetComponent<Text>().text = _name;
                // The button name combines the label and the server id, for example "Bedroom_3".
                btn.name = _name + "_" + getId;

                btn.GetComponent<Button>().onClick.AddListener(
                     delegate
                     {
                         // The label is read back from the button's Text when clicked, not
                         // captured from the loop.
                         var _btnName = btn.transform.Find("Text").GetComponent<Text>().text;
                         transform.Find("m_bg/dropDown/setText").GetComponent<Text>().text = _btnName;
                         if (m_nameText)
                         {
                             m_nameText.text = _btnName;
                         }
                         GameMessage<MessageDef.OnRoomName>.Dispatch(new MessageDef.OnRoomName()
                         {
                             arg_name = _btnName
                         });
                     });
            }
        }
        CommonUtils.GridToSizeData(trans_parent, m_Count);
    }

    /// <summary> 地板材质 </summary>
    public IEnumerator GetHouseTexture(Transform trans_parent)
    {
        if (trans_parent)
        {
            yield return null;
        }
        // Requests the first page of goods for category 27 on the goods-by-category endpoint.
        WWW www = new WWW(IUrl.goods_by_cate + "27" + "&curpage=1");
        yield return www;
        bool loaded = www.isDone && www.error == null;
        // The text is copied before Dispose so it can still be parsed after the request is
        // released.
        string loadedText = loaded ? www.text : null;
        www.Dispose();
        if (loaded)
        {
            JsonData json = JsonMapper.ToObject(loadedText);
            JsonData data = json["data"];
            // One less than the number of entries, so buttons are built for entries 0 to Count-2.
            // The row count below uses the same value.
            int dataCount = data.Count - 1;
            yield return BuildBtn(dataCount, data, trans_parent);
            if (trans_parent != null)
            {
                GridLayoutGroup layoutGroup = trans_parent.gameObject.GetComponent<GridLayoutGroup>();
                // Row count is the ceiling of items divided by columns. For example, 7 items with
                // constraintCount 3 gives 7 % 3 = 1, so 7 / 3 + 1 = 3 rows. The height is then 3 ×
                // cellSize.y + 2 × spacing.y.
                int rowNumber = dataCount % layoutGroup.constraintCount;
                if (rowNumber != 0)
                {
                    rowNumber = (dataCount / layoutGroup.constraintCount) + 1;
                }
                else
                {
                    rowNumber = dataCount / layoutGroup.constraintCount;
                }
                float containerH = rowNumber * layoutGroup.cellSize.y + (rowNumber - 1) * layoutGroup.spacing.y;
                m_roomRectTrans.sizeDelta = new Vector2(m_roomRectTrans.sizeDelta.x, containerH);
            }
        }
    }
    IEnumerator BuildBtn(int count, JsonData data, Transform trans_parent)
    {
        for (int i = 0; i < count; i++)
        {
            // Stops building if the grid has been destroyed while earlier downloads were pending.
            if (!trans_parent)
            {
                yield break;
            }
            GameObject btn = Singleton<UIManager>.Instance.AddPrefabs(trans_parent, "floor_type_btn", new Vector3(1, 1, 1));
            btn.name = i.ToString();
            if (data[i]["img"] != null)
            {
                string _img = data[i]["img"].ToString();
                // Waits for each thumbnail download before creating the next button, so buttons
                // appear one at a time.
                yield return DownTexture(_img, i, trans_parent);
            }
            // Waits one frame between buttons.
            yield return true;
        }
    }
    IEnumerator DownTexture(string url, int i, Transform trans_parent)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            SetFloorTexture(trans_parent, i, www.texture);
        }
        www.Dispose();
    }
    void SetFloorTexture(Transform m_trans, int i, Texture2D tex)
    {
        if (!m_trans)
        {
            return;
        }
        // Child i is taken to be button i. That only matches when the grid had no children before
        // BuildBtn started.
        GameObject obj = m_trans.GetChild(i).gameObject;
        obj.GetComponent<RawImage>().texture = tex;
        // The click handler is added only after a thumbnail loads, so buttons whose image failed
        // do nothing when clicked.
        obj.GetComponent<Button>().onClick.AddListener(
            delegate
            {
                FloorNewTexture(obj);
            });
    }

    void FloorNewTexture(GameObject obj)
    {
        Texture2D tex = obj.GetComponent<RawImage>().texture as Texture2D;
        // The copy is RGB24 with mipmaps and Repeat wrapping, so it can tile across a floor. Apply
        // uploads the pixels and regenerates the mip levels.
        Texture2D newTex = new Texture2D(tex.width, tex.height, TextureFormat.RGB24, true);
        newTex.wrapMode = TextureWrapMode.Repeat;
        newTex.filterMode = FilterMode.Bilinear;
        newTex.anisoLevel = 12;
        Color[] sourceColor = tex.GetPixels(0, 0, tex.width, tex.height);
        newTex.SetPixels(sourceColor);
        newTex.Apply();
        if (m_floorTex != null)
        {
            // Frees the previous copy so repeated picks do not pile up textures.
            Destroy(m_floorTex);
        }
        m_floorTex = newTex;
        transform.Find("m_bg/setTexture/set").GetComponent<RawImage>().texture = newTex;
    }
}
