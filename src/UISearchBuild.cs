/*
 * Lets the user search communities by name, list up to five matches, and browse floor-plan
 * thumbnails for the chosen one. A match's GameObject name holds its id. Clicking a match stores
 * that id in village and loads its plans into a grid of reusable children, which CreateBtn grows
 * by cloning the first child. Area and layout filter buttons reload the same grid for the current
 * village. Clicking a thumbnail shows its full texture in m_huxingImg.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using script.common;

public class UISearchBuild : UIBase
{
    private Transform trans;
    /// <summary>
    /// The community id that every plan request is built from. It is null until a match is clicked,
    /// and string.Format turns that null into an empty string.
    /// </summary>
    private string village;

    public Button closeBtn;
    public GameObject m_serchObj;
    public GameObject m_huxingObj;
    public GameObject m_huxingPanelObj;
    public GridLayoutGroup m_huxingText;
    public RawImage m_huxingImg;
    public override bool Init(UIData data)
    {
        return true;
    }
    protected override void Start()
    {
        base.Start();
        trans = this.gameObject.transform.Find("bg").transform;
        AddListen(trans);
        closeBtn.onClick.AddListener(OnClose);
    }
    void OnClose()
    {
        CommInter.OnCloseWindow(PanelName.UISearchBuild, true);
    }
    void AddListen(Transform searchBuild)
    {
        Transform m_btnsetObj = searchBuild.Find("search/btnSet");
        Button m_seachBtn = m_btnsetObj.Find("sousuo").GetComponent<Button>();
        InputField input = m_btnsetObj.Find("InputField").GetComponent<InputField>();
        m_seachBtn.onClick.AddListener(() =>
        {
            string str = input.text;
            // An empty query does nothing. Otherwise the plan area is shown, the search starts,
            // and the filter buttons are wired.
            if (str != string.Empty)
            {
                m_huxingObj.SetActive(true);
                SystemEvt.StartCoroutineAction.Invoke(Loadcommunityfile(str));
                OnHuxing();
            }
        });

        Button m_seachOpenBtn = m_btnsetObj.Find("btnSetBtn").GetComponent<Button>();
        m_seachOpenBtn.onClick.AddListener(() =>
        {
            DropDowns.SearchUI(m_btnsetObj);
        });
    }

    void OnHuxing()
    {
        Transform m_mianji = trans.Find("huxing/mianji");
        Transform m_gridLayoutContent = trans.Find("huxing/scrollRect/gridLayoutContent");

        for (int i = 0; i < m_mianji.childCount; i++)
        {
            // onClick is assigned rather than added, so searching again replaces the handlers
            // instead of stacking them. The clicked object's name is sent as the acreage filter.
            UIEventTriggerListener.Get(m_mianji.GetChild(i).gameObject).onClick = delegate (GameObject _go)
            {
                SystemEvt.StartCoroutineAction.Invoke(LoadTexCad("0", m_gridLayoutContent, string.Empty, _go.name));
            };
        }

        Transform m_roomBtn = trans.Find("huxing/fangxing");
        for (int i = 0; i < m_roomBtn.childCount; i++)
        {
            // Copied per iteration so each closure keeps its own index; the layout filter sent is
            // that index followed by 居.
            var m_index = i;
            UIEventTriggerListener.Get(m_roomBtn.GetChild(i).gameObject).onClick = delegate (GameObject _go)
            {
                SystemEvt.StartCoroutineAction.Invoke(LoadTexCad("0", m_gridLayoutContent, m_index + "居"));
            };
        }
    }

    IEnumerator ReadJSONFile(JsonData data)
    {
        Transform m_gridLayoutContent = trans.Find("huxing/scrollRect/gridLayoutContent");
        // Loads the plans for the current village with no layout or acreage filter.
        SystemEvt.StartCoroutineAction.Invoke(LoadTexCad(village, m_gridLayoutContent, string.Empty, string.Empty));
        yield return true;
    }
    IEnumerator LoadTexCad(string id, Transform parent, string m_layout = "", string m_acreage = "")
    {
        // The id argument is not part of the URL; only village and the two filters are.
        string url = string.Format(IUrl.HouseCAD, village, m_layout, m_acreage);
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            if (json["code"].ToString() == "200")
            {
                JsonData data = json["data"];
                // Ensures the grid has at least data.Count children, all hidden. Children left
                // over from a larger earlier result stay hidden.
                yield return CreateBtn(parent, data.Count);
                for (int i = 0; i < data.Count; i++)
                {
                    // Thumbnails download one after another. A child whose image fails stays
                    // hidden.
                    WWW _www = new WWW(data[i]["img"].ToString());
                    yield return _www;
                    if (_www.isDone && _www.error == null)
                    {
                        Texture2D _tex = _www.texture;
                        Sprite sprite = Sprite.Create(_tex,
                            new Rect(0, 0, _tex.width, _tex.height), Vector2.zero);
                        Transform child = parent.GetChild(i);
                        // The child is renamed to the plan's id, replacing the index name
                        // CreateBtn gave it.
                        child.name = data[i]["id"].ToString();
                        child.Find("Image").GetComponent<Image>().sprite = sprite;
                        child.gameObject.SetActive(true);
                        Texture _texture = _tex;
                        UIEventTriggerListener.Get(child.gameObject).onClick = delegate (GameObject _go)
                        {
                            m_huxingImg.texture = _texture;
                        };
                    }
                }
            }
            else
            {
                // A non-200 reply hides every existing thumbnail. A failed request leaves the grid
                // unchanged.
                yield return CreateBtn(parent);
            }
        }
    }

    IEnumerator CreateBtn(Transform parent, int count = 0)
    {
        // The grid is hidden while its children are renamed and cloned, and shown again a frame
        // later.
        parent.gameObject.SetActive(false);
        if (parent.childCount != 0)
        {
            for (int m_int = 0; m_int < parent.childCount; m_int++)
            {
                parent.GetChild(m_int).name = m_int.ToString();
                parent.GetChild(m_int).gameObject.SetActive(false);
            }
            if (parent.childCount < count)
            {
                // Clones only the shortfall. For example, 3 existing children and count 5 adds 2.
                BuildBtn(count - parent.childCount, parent);
            }
        }
        else
        {
            BuildBtn(count, parent);
        }
        yield return true;
        parent.gameObject.SetActive(true);
    }

    IEnumerator Loadcommunityfile(string str)
    {
        // The query is URL-escaped before being appended to the community endpoint.
        WWW www = new WWW(IUrl.community + WWW.EscapeURL(str));
        yield return www;
        print(www.text);
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            if (json["code"].ToString() == "200")
            {
                JsonData data = json["data"];
                // Shows at most five matches, or fewer when the server returns fewer.
                int count = 5;
                if (data.Count <= 5)
                {
                    count = data.Count;
                }
                // Removes old matches from the last child back to the first before adding new
                // ones.
                for (int j = m_huxingText.transform.childCount - 1; j >= 0; j--)
                {
                    Destroy(m_huxingText.transform.GetChild(j).gameObject);
                }
                for (int i = 0; i < count; i++)
                {
                    GameObject go = Singleton<UIManager>.Instance.AddPrefabs(this.m_huxingText.transform, "newItems", new Vector3(1, 1, 1));
                    go.GetComponent<Text>().text = data[i]["village"].ToString();
                    // The match's id is stored as the object name, which OnGetHuXing reads back.
                    go.name = data[i]["id"].ToString();
                    UIEventTriggerListener.Get(go).onClick = OnGetHuXing;
                }
            }
        }
    }

    void OnGetHuXing(GameObject go)
    {
        Debug.LogError(go.name.ToString());
        SystemEvt.StartCoroutineAction.Invoke(GetHuXing(go.name));
    }
    IEnumerator GetHuXing(string str)
    {
        // Set before the request, so the filter buttons use this community even if the request
        // fails.
        village = str;
        WWW www = new WWW(string.Format(IUrl.HouseCAD, village, string.Empty, string.Empty));
        yield return www;
        if (www.isDone && www.error == null)
        {
            JsonData json = JsonMapper.ToObject(www.text);
            if (json["code"].ToString() == "200")
            {
                JsonData data = json["data"];
                yield return ReadJSONFile(data);
            }
        }
    }
    /// <summary> 生成户型按钮
    /// count:生成个数   
    /// parent:按钮父级
    /// </summary>
    void BuildBtn(int count, Transform parent)
    {
        for (int i = 0; i < count; i++)
        {
            // Each copy is cloned from the first child, so the grid must already hold one template
            // child.
            var child = GameObject.Instantiate(parent.GetChild(0).gameObject);
            child.transform.SetParent(parent);
            child.transform.localPosition = Vector3.zero;
            child.transform.localScale = Vector3.one;
            // Named after SetParent, so it takes the new child count. For example, a fourth child
            // is named "4".
            child.name = (parent.childCount).ToString();
        }
    }
}
