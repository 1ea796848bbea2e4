/*
 * Starts loading the catalog: opens the progress window, requests the model-library category tree
 * and the combination-library list, and starts brand and template loading. The model-library
 * response is walked through three levels: the top-level data array, each entry's "second" array,
 * and each of those items' "third" array. UI is created through OverrideGoodsCatalog at each
 * level. Progress is reported as the share of top-level entries reached. Only the model library
 * closes the progress window, either on failure or when its walk ends; combination-library entries
 * get top-level items only.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using script.common;
using UnityEngine;

using UnityEngine.UI;

public class ReadJSON
{
    public static void GetData()
    {
        CommInter.OnOpenWindow(PanelName.UIProgress, null, true, null);
        SystemEvt.StartCoroutineAction(ReadFenLei(string.Format(IUrl.goodscategory, 0), EnumList.ModelOrCombination.ModelLibrary));
        SystemEvt.StartCoroutineAction(ReadFenLei(IUrl.ModelPackageCategoryList,
            EnumList.ModelOrCombination.CombinationLibrary));
        FunctionInterFace.LoadBrands();
        SystemEvt.StartCoroutineAction(FunctionInterFace.IniTempletPanl());
    }

    /// <summary>
    /// 读取分类
    /// </summary>
    /// <returns></returns>
    static IEnumerator ReadFenLei(string m_url, EnumList.ModelOrCombination m_type)
    {
        WWW www = new WWW(m_url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            yield return ReadYiJi(www.text, m_type);
        }
        else if (EnumList.ModelOrCombination.ModelLibrary == m_type)
        {
            CommInter.OnCloseWindow(PanelName.UIProgress, true);
        }
    }

    static IEnumerator ReadYiJi(string str, EnumList.ModelOrCombination m_type)
    {
        var json = JsonMapper.ToObject(str);
        // A response whose code is not 200 shows its data member as a tip instead of building any
        // entries.
        if (json["code"].ToString() == "200")
        {
            var info1 = json["data"];
            for (int i = 0; i < info1.Count; i++)
            {
                var _id = Check_JsonList(info1, i, "id");
                var _name = Check_JsonList(info1, i, "name");
                SystemEvt.StartCoroutineAction(OverrideGoodsCatalog.TypeCatelog(_name, _id, m_type));
                //模型库才显示分级
                if (EnumList.ModelOrCombination.ModelLibrary == m_type)
                {
                    // ReadErJi is yielded inside the loop, so the top-level entries are walked one
                    // after another.
                    yield return ReadErJi(info1, i);
                }
            }
        }
        else
        {
            CommonUtils.SetTips_Data(json["data"].ToString());
            if (EnumList.ModelOrCombination.ModelLibrary == m_type)
            {
                CommInter.OnCloseWindow(PanelName.UIProgress, true);
            }
        }

        yield return null;
    }

    /// <summary>
    /// The "second" test searches the entry's serialized JSON text. With no second-level items, the
    /// last top-level entry closes the progress window, and any other entry reports (i + 1) /
    /// count; for example, index 1 of 4 gives 0.5.
    /// </summary>
    static IEnumerator ReadErJi(JsonData info1, int i)
    {
        if (info1[i].ToJson().Contains("second"))
        {
            var info2 = info1[i]["second"];
            //二级标签存在
            if (info2.Count > 0)
            {
                for (int j = 0; j < info2.Count; j++)
                {
                    var _id2 = Check_JsonList(info2, j, "id");
                    var _name2 = Check_JsonList(info2, j, "name");
                    var _parent_id2 = Check_JsonList(info2, j, "parent_id");
                    SystemEvt.StartCoroutineAction(OverrideGoodsCatalog.CreateLabel(_name2, _id2, _parent_id2, i));
                    // Runs after every label, so the nested panel's layout reflects all labels and
                    // panels added so far.
                    OverrideGoodsCatalog.SetParent(info1[i]["id"] + "");
                    // The flag marks the final second-level item, one of the three conditions
                    // LoadJinDu needs before it finishes.
                    yield return ReadSanJi(info2, j, i, info1, j == info2.Count - 1);
                }
            }
            else //无对应二级标签
            {
                if (i == info1.Count - 1)
                {
                    CommInter.OnCloseWindow(PanelName.UIProgress, true);
                }
                else
                {
                    GameMessage<MessageDef.OnProgress>.Dispatch(new MessageDef.OnProgress()
                    {
                        arg_progressRate = (i + 1f) / info1.Count
                    });
                }
            }
        }
    }

    static IEnumerator ReadSanJi(JsonData info2, int j, int i, JsonData info1, bool m_flag)
    {
        if (info2[j].ToJson().Contains("third"))
        {
            var info3 = info2[j]["third"];
            if (info3.Count > 0)
            {
                for (int k = 0; k < info3.Count; k++)
                {
                    var _id3 = Check_JsonList(info3, k, "id");
                    var _name3 = Check_JsonList(info3, k, "name");
                    // The second-level item's parent_id and id form the lookup path to the
                    // button's panel; the last-button flag triggers the group relayout.
                    SystemEvt.StartCoroutineAction(OverrideGoodsCatalog.CreateSanJiBtn(_id3, _name3,
                        info2[j]["parent_id"] + "", info2[j]["id"] + "", k == info3.Count - 1));
                    LoadJinDu(i, k, info3.Count, info1.Count, m_flag);
                }
            }
            else
            {
                // An empty third level closes the progress window only for the last item of the
                // last entry, and it does not open the welcome panel.
                if ((i == info1.Count - 1) && (j == info2.Count - 1))
                {
                    CommInter.OnCloseWindow(PanelName.UIProgress, true);
                }
                else
                {
                    GameMessage<MessageDef.OnProgress>.Dispatch(new MessageDef.OnProgress()
                    {
                        arg_progressRate = (i + 1f) / info1.Count
                    });
                }
            }
        }

        yield return true;
    }

    /// <summary>
    /// Finishes only when i is the last top-level index, k is the last index below j, and m_flag
    /// marks the last second-level item. It then closes the progress window, opens the welcome
    /// panel and initializes the canvas; every other call reports (i + 1) / m.
    /// </summary>
    private static void LoadJinDu(int i, int k, int j, int m, bool m_flag)
    {
        if (i == m - 1 && k == j - 1 && m_flag)
        {
            CommInter.OnCloseWindow(PanelName.UIProgress, true);
            CommInter.OnOpenWindow(PanelName.UIWelcomePanel, null, true, null);
            ReceiveMessage.SetRectCanvasInit();
        }
        else
        {
            GameMessage<MessageDef.OnProgress>.Dispatch(new MessageDef.OnProgress()
            {
                arg_progressRate = (i + 1f) / m
            });
        }
    }

    /// <summary>
    /// Expects json to be a JSON object, since it is queried as an IDictionary; a key that is
    /// present with a null value counts as absent.
    /// </summary>
    public static bool ContainsKey(JsonData json, string str)
    {
        if (((IDictionary)json).Contains(str) && json[str] != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns the named member of the i-th array element as a string, or null when that key is
    /// missing or null.
    /// </summary>
    public static string Check_JsonList(JsonData json, int i, string str)
    {
        if (ContainsKey(json[i], str) && json[i][str] != null)
        {
            return json[i][str] + "";
        }

        return null;
    }

    private static bool m_thordFlag = false;
}
