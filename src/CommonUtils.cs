/*
 * Static helpers for the UI layer: they find panels on the canvases held by the UIManager
 * singleton, spawn prefabs through it, and show, size, colour and stack UI elements. Editable
 * number fields made by OnInputShow are tracked in InputCountList so OnInputAllDestroy can remove
 * them together. Their edits are turned into GameMessage dispatches instead of being handled here,
 * and so are the slider and input changes wired by OnSliderAInput. Layout helpers such as
 * GridToSizeData, SizeDataUI, SetHeight and the two SortUI overloads compute heights and positions
 * from RectTransform sizes. Image loading goes through PicPath, which maps an ImageType to a
 * Resources folder prefix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using script.common;

/// <summary>
/// 常用功能
/// </summary>
public class CommonUtils
{
    /// <summary>
    /// Selects a Resources folder prefix in PicPath; none maps to an empty prefix, so the name is
    /// then used as a path from the Resources root.
    /// </summary>
    public enum ImageType {
        none=0,
        menu,
        common,
        brick,
        huxing,
        CleanIcon,
        DefaultIcon
    }

    /// <summary>
    /// Page-jump callback; SetPageData takes one and forwards the clicked page id to it.
    /// </summary>
    public delegate void OnJumpBtn(int id);
    public OnJumpBtn mFunc { get; private set; }
   
    /// <summary>
    /// CAD模型的贴图
    /// </summary>
    public static Texture2D CADtex = null;
    /// <summary>
    /// 默认画布内背景颜色
    /// </summary>
    public static Color32 m_normalColor = new Color32(242, 242, 242,255);
    /// <summary>
    /// 替换颜色时，画布内背景颜色
    /// </summary>
    public static Color32 m_tihuanColor = new Color32(221, 221, 221, 255);
    /// <summary>
    /// 预输入value
    /// </summary>
    public static List<InputField> InputList = new List<InputField>();
    /// <summary>
    /// Holds every InputField created by OnInputShow so OnInputAllDestroy can destroy them as a
    /// group.
    /// </summary>
    public static List<InputField> InputCountList = new List<InputField>();
    public static GameObject commonSlidePanel;
    /// <summary>
    /// Folder prefixes returned by PicPath; each ends with a slash so a bare file name can be
    /// appended directly.
    /// </summary>
    public static string menuPic = "png/m_menu/";
    public static string commonPic = "png/m_common/";
    public static string brickPic = "png/m_brick/";
    public static string huxingPic = "png/m_huxing/";
    public static string cleanIcon = "CleanScene/Clean_Icon/";
    public static string defaultIcon = "png/common/";
    
    /// <summary>
    /// 是否存在该组件
    /// </summary>
    public static Transform IsImportObj()
    {
        // Transform.Find returns null when no child named m_import exists under the UI canvas, so
        // callers get null rather than an exception.
        Transform obj = Singleton<UIManager>.Instance.GetUIcanvasTrans().Find("m_import");
        return obj;
    }

    /// <summary>
    /// Picks a selected/unselected colour pair in GetColor and GetBtnColor; combinations those
    /// methods do not list fall back to white.
    /// </summary>
    public enum SetColorType
    {
        none = 0,//无
        SetWhite_Black,//选中白色，未选中黑色
        SetBlue_Black,//选中蓝色，未选中黑色
        SetBlue_White,
        SetYellow_RoyalBlue,//选中黄色，未选中皇家蓝色
        SetRoyalBlue_Black,//选中皇家蓝色，未选中黑色
        SetBlue_Plain,//选中蓝色，未选中灰白色
    }

    /// <summary>
    /// 输入框
    /// </summary>
    public static Transform OnInputShow(EdEdge m_edg0, EdEdge m_edg1, Vector3 m_v3, int m_str)
    {
        // m_id1 is captured by the onEndEdit closure below and updated after each accepted edit,
        // so the next edit is compared against, and reported as old, the last value sent rather
        // than the initial one.
        int m_id1 = m_str;
        GameObject m_prefanc = Singleton<UIManager>.Instance.AddPrefabs(IsImportObj(), "m_Input", Vector3.one);
        m_prefanc.SetActive(false);
        InputField m_inputField = m_prefanc.GetComponent<InputField>();
        // The field background starts fully transparent; OnChildClicked makes it opaque white, and
        // OnChildExit and the end of editing clear it again.
        m_inputField.GetComponent<Image>().color = new Color32(0, 0, 0, 0);
        m_inputField.transform.localPosition = m_v3;
        m_inputField.text = m_id1.ToString();

        m_inputField.contentType = InputField.ContentType.IntegerNumber;
        m_prefanc.SetActive(true);


        // Clicking focuses the field for typing; leaving it only restores the transparent
        // background.
        UIEventTriggerListener.Get(m_inputField.gameObject).onClick = OnChildClicked;
        UIEventTriggerListener.Get(m_inputField.gameObject).onExit = OnChildExit;
        m_inputField.onEndEdit.AddListener(delegate(string str)
        {
            m_inputField.GetComponent<Image>().color = new Color32(0, 0, 0, 0);
            string _str = m_inputField.text;
            int _newValue;
            // Edits that are empty, unchanged or not parseable as int are dropped without a
            // message. Example: with m_id1 = 120, typing 120 does nothing, while typing 150
            // dispatches old value 120 and new value 150 together with both edges.
            if (_str == string.Empty || _str == m_id1.ToString() || !int.TryParse(_str, out _newValue))
                return;
            GameMessage<MessageDef.OnEditorInput>.Dispatch(new MessageDef.OnEditorInput() { arg_newValue = _newValue, arg_edg0 = m_edg0, arg_edg1 = m_edg1,arg_oldValue = m_id1 });

            m_id1 = _newValue;
        });
        // Tracked here so OnInputAllDestroy can find it later.
        InputCountList.Add(m_prefanc.GetComponent<InputField>());
        return m_prefanc.transform;
    }

    public static void OnInputAllDestroy()
    {
        // Each destroyed field is also removed from InputList; the tracking list is emptied once
        // all are gone.
        for (int i = 0; i < InputCountList.Count; i++)
        {
            GameObject.Destroy(InputCountList[i].gameObject);
            InputList.Remove(InputCountList[i]);
        }
        InputCountList.Clear();
    }

    private static void OnChildClicked(GameObject obj)
    {
        obj.GetComponent<InputField>().ActivateInputField();
        obj.GetComponent<Image>().color = new Color32(255, 255, 255, 255);
    }

    private static void OnChildExit(GameObject obj)
    {
        obj.GetComponent<Image>().color = new Color32(0, 0, 0, 0);
    }

    public static GameObject IsConvex(Vector3 m_v3, ConvexType m_type, GameObject _obj, EnumList.IsDrawingPoint m_isDrawingPoint = EnumList.IsDrawingPoint.none)
    {
        // Spawns an input prefab on the top canvas at m_v3 and hands the type, target object,
        // drawing mode and the same position to UIComm_Input.OnInit.
        GameObject m_prefanc = Singleton<UIManager>.Instance.AddPrefabs(Singleton<UIManager>.Instance.GetTopCanvas(), "UIComm_Input", m_v3);
        m_prefanc.GetComponent<UIComm_Input>().OnInit(m_type, _obj, m_isDrawingPoint,m_v3);
        return m_prefanc;
    }

    /// <summary>
    /// GridLayoutGroup类型UI设置size
    /// </summary>
    public static void GridToSizeData(Transform m_trans, int m_count)
    {
        GridLayoutGroup m_GridLayout = m_trans.GetComponent<GridLayoutGroup>();//列表
        RectTransform m_rect = m_trans.GetComponent<RectTransform>();//列表
        float m_cellSizeX = m_GridLayout.cellSize.x;//格子X
        float m_cellSizeY = m_GridLayout.cellSize.y;//格子Y

        float m_spacingX = m_GridLayout.spacing.x;//间距X
        float m_spacingY = m_GridLayout.spacing.y;//间距Y

        // The column count is how many cell-plus-spacing widths fit in the current width, at least
        // 1 so the division below is never by zero. Example: width 500, cell 100 and spacing 20
        // give 4 columns.
        int m_GridCount = Mathf.Max(1, (int)(m_rect.sizeDelta.x / (m_cellSizeX + m_spacingX)));//固定格子的列数
        // Integer division followed by a round-up gives the row count: 10 items over 4 columns is
        // 2 with remainder 2, so 3 rows.
        float m_max1 = m_count / m_GridCount; //行数
        if (m_count % m_GridCount != 0)
            m_max1++;
        // Only the height changes, rows times cell height plus vertical spacing; the width is
        // kept.
        float m_height = m_max1 * (m_cellSizeY + m_spacingY); //高度
        m_trans.GetComponent<RectTransform>().sizeDelta = new Vector2(m_rect.sizeDelta.x, m_height);
    }
    /// <summary>
    /// log日志
    /// </summary>
    public static void SetErrorLog(string str)
    {
    }
    /// <summary>
    /// log日志
    /// </summary>
    public static void SetLog(string str)
    {
    }

    /// <summary>
    /// 设置相机颜色
    /// </summary>
    public static void GetMainCameraColor(EnumList.IsCameraColor m_type)
    {
        // The camera is looked up by the object name Main Camera; the replacement colour is used
        // only for tihuan, and every other value gets the normal colour.
        Camera m_canvas = GameObject.Find("Main Camera").GetComponent<Camera>();
        if(m_type == EnumList.IsCameraColor.tihuan)
            m_canvas.backgroundColor = m_tihuanColor;
        else
            m_canvas.backgroundColor = m_normalColor;
    }

    /// <summary>
    /// 检查底图直线是否在输出的图形中
    /// </summary>
    public static bool SetHouseTips(bool m_ison = false)
    {
        bool m_flag = true;
        // Returns false when no edges have been drawn; the red prompt appears only if m_ison is
        // true, and it fades out like other auto-hiding SetTips messages.
        if(DrawHouseUnit.unique.allEdges.Count == 0)
        {
            m_flag = false;
            if (m_ison)
                SetTips(true, "<color='red'>请绘制一个闭合户型图</color>", false);
        }

        return m_flag;
    }

    /// <summary>
    /// 提醒提示
    /// </summary>
    public static GameObject SetTips(bool ison, string m_str = "", bool m_flag = false)
    {
        // One specific server message text is swapped for a short re-login prompt before display.
        if (m_str == "不存在该token，请登录")
            m_str = "请重新登录";
        Transform obj = Singleton<UIManager>.Instance.GetTopCanvas().Find("tipsPanel");
        GameObject m_obj = obj.gameObject;
        Text m_text = obj.Find("Instruction").GetComponent<Text>();
        m_text.text = m_str;
        m_obj.SetActive(ison);
        // With ison true and m_flag false, the text colour tweens over 0.8 s after a 0.3 s delay
        // and the panel hides when the tween ends; with m_flag true the panel stays shown until
        // another call hides it.
        if (ison && !m_flag)
        {
            m_text.DOColor(new Color32(120, 133, 161,255), 0.8f).SetDelay(0.3f).OnComplete(delegate
            {
                m_obj.SetActive(false);
            });
        }
        return m_obj;
    }

    public static void SetEditorButton(bool ison, Action m_funClick = null)
    {
        Transform m_trans = Singleton<UIManager>.Instance.GetTopCanvas();
        GameObject m_prefanc = m_trans.Find("EditorBtn").gameObject;
        Button m_button = m_prefanc.GetComponent<Button>();
        m_prefanc.SetActive(ison);
        if (ison)
        {
            // Existing listeners are removed so only the latest callback runs; m_funClick is
            // invoked without a null check, so showing the button needs a non-null callback.
            m_button.onClick.RemoveAllListeners();
            m_button.onClick.AddListener(delegate ()
            {
                m_funClick();
            });
        }
    }

    /// <summary>
    /// 设置划线add工具
    /// </summary>
    public static GameObject SetProductTool()
    {
        // Found by path under the UI canvas; if the path is missing, reading .gameObject throws.
        Transform m_trans = SetCanvas().Find("UIComm/ProductTool");
        GameObject m_prefanc = m_trans.gameObject;
        return m_prefanc;
    }

    /// <summary>
    /// 设置右上角按钮以及返回，内容
    /// </summary>
    public static void SetPageData(GameObject obj, int currPage, int countPage,OnJumpBtn jumpBtn = null)
    {
        PageItem item = obj.GetComponent<PageItem>();
        // The user callback is wrapped so PageItem always gets a delegate, and a null jumpBtn
        // simply ignores page clicks.
        item.Init(new PageItemData(currPage, countPage, (int id) =>
        {
            if (jumpBtn != null)
                jumpBtn(id);
        }));
    }

    /// <summary>
    /// 改变页码计数状态
    /// <param name="obj">物体对象</param>
    /// <param name="m_count">页码总数</param>
    /// </summary>
    public static void SetPageCount(GameObject obj, int m_count)
    {
        // Both checks use Unity's object truth test, so a null or destroyed object, or one without
        // a PageItem, is skipped silently; SetPageItemCount below has no such check.
        if (obj)
        {
            PageItem m_PageItem = obj.GetComponent<PageItem>();
            if (m_PageItem)
                m_PageItem.PageDataCount(m_count);
        }
    }

    public static void SetPageItemCount(PageItem itemPage,int m_count)
    {
        itemPage.PageDataCount(m_count);
    }

    /// <summary>
    /// 改变页面大小数据
    /// <param name="m_trans">物体对象</param>
    /// </summary>
    public static void SizeDataUI(Transform m_trans)
    {
        RectTransform m_rect = m_trans.GetComponent<RectTransform>();
        float m_maxY = 0;
        // With no children the size is left as it is.
        if (m_trans.childCount == 0)
            return;
        // The sum starts from the current height, not from zero, so each call adds the heights of
        // active children onto what the rect already has. Example: height 50 with active children
        // of 30 and 20 becomes 100, and inactive children are skipped.
        m_maxY = m_rect.sizeDelta.y;
        for (int i = 0; i < m_trans.childCount; i++)
        {
            Transform obj = m_trans.GetChild(i);
            if (obj.gameObject.activeSelf)
            {
                m_maxY += obj.GetComponent<RectTransform>().rect.height;
            }
        }
        m_rect.sizeDelta = new Vector2(m_rect.sizeDelta.x, m_maxY);
    }

    public static void UISave(string build_upArea="",string inArea="", string m_shi = "0",string m_ting="0",string m_wei="0",string m_chu="0")
    {
        // The values are first stored on PlaneUIMgr.PlaneInfo and then passed again to the UISave
        // window through UISaveData.
        PlaneUIMgr.PlaneInfo.text_build = build_upArea;
        PlaneUIMgr.PlaneInfo.text_taonei = inArea;
        PlaneUIMgr.PlaneInfo.shi = m_shi;
        PlaneUIMgr.PlaneInfo.ting = m_ting;
        PlaneUIMgr.PlaneInfo.wei = m_wei;
        PlaneUIMgr.PlaneInfo.chu = m_chu;
        CommInter.OnOpenWindow(PanelName.UISave, new UISaveData(build_upArea,inArea, m_shi, m_ting, m_wei, m_chu));
    }

    /// <summary>
    /// 设置tag标签
    /// </summary>
    public static void SetTagTogg(Toggle toggle)
    {
        GameObject m_bg = toggle.transform.Find("bg").gameObject;
        Text m_label = toggle.transform.Find("Label").GetComponent<Text>();
        // The background child is shown and the label turned white only while the toggle is on;
        // otherwise the label gets the dark grey from SetText.
        m_bg.SetActive(toggle.isOn);
        SetText(m_label, toggle.isOn);
    }

    /// <summary>
    /// 设置text文本颜色
    /// </summary>
    public static void SetText(Text text, bool mFlag)
    {
        if (mFlag)
            text.color = Color.white;
        else
            text.color = new Color32(39, 39, 40, 255);
    }

    /// <summary>
    /// 属性窗口属性排序
    /// </summary>
    /// <param name="m_trans">需排列的父物体Transform</param>
    public static void SortUI(Transform m_trans,int hegihtY = 0)
    {
        float m_height = 0;
        if (m_trans.childCount == 0)
            return;
        Transform m_child = m_trans.GetChild(0);
        // The first child stays where it is and only fixes the starting point just below it. Later
        // active children are stacked downward at x 0 with hegihtY between them, while inactive
        // ones are neither moved nor counted. Example: a first child at y 0 with height 40 and a
        // gap of 10 puts the next at -50, and a 30-high child there puts the one after at -90.
        m_height = m_child.localPosition.y - m_child.GetComponent<RectTransform>().rect.height - hegihtY;
        for (int i = 1; i < m_trans.childCount; i++)
        {  
            m_child = m_trans.GetChild(i);
            if (m_child.gameObject.activeSelf)
            {
                m_child.localPosition = new Vector3(0, m_height, 0);
                m_height -= (m_child.GetComponent<RectTransform>().rect.height + hegihtY);
            }
        }
    }

    /// <summary>
    /// 设置文本颜色
    /// </summary>
    public static void SetTextColor(Transform m_parent,GameObject m_Obj = null)
    {
        for (int i = 0; i < m_parent.childCount; i++)
        {
            Transform m_child = m_parent.GetChild(i);
            Text m_text = m_child.gameObject.GetComponent<Text>();
            // Children are matched by name, so every child whose name equals m_Obj's turns blue;
            // each child must carry a Text component.
            if (m_Obj != null)
            {
                if (m_child.name == m_Obj.name)
                {
                    m_text.color = Color.blue;
                }
                else
                {
                    m_text.color = Color.gray;
                }
            }
            else
            {
                m_text.color = Color.gray;
            }
        }
    }
    
    /// <summary>
    /// 设置删除、复制提示
    /// </summary>
    public static void SetDel(bool ison,Action OnDel = null, EnumList.IsDel m_type = EnumList.IsDel.none)
    {
        // The delete type is stored even when closing the window. The callback is wrapped in a
        // lambda, so a null OnDel only fails when the window invokes it.
        EnumList.m_isDel = m_type;
        if (ison)
            CommInter.OnOpenWindow(PanelName.UIDel, new UIDelData(Vector3.zero, ()=> OnDel()));
        else
            CommInter.OnCloseWindow(PanelName.UIDel);
    }

    /// <summary>
    /// 获取颜色
    /// </summary>
    public static Color GetColor(bool mFlag, SetColorType type)
    {
        // Starts as white, which is what every unlisted pair returns, for example
        // SetRoyalBlue_Black or none in either state.
        Color m_color = Color.white;
        if(mFlag)
        {
            if (type == SetColorType.SetWhite_Black)
				m_color = Color.white;
            else if (type == SetColorType.SetBlue_Black || type == SetColorType.SetBlue_White || type == SetColorType.SetBlue_Plain)
                m_color = new Color32(120, 133, 161, 255);
            else if (type == SetColorType.SetYellow_RoyalBlue)
                m_color = new Color32(252, 195, 0, 255);
        }
        else if(!mFlag)
        {
            // Unselected: dark grey for the two black pairs, royal blue for SetYellow_RoyalBlue,
            // white for SetBlue_White and near-white for SetBlue_Plain.
            if (type == SetColorType.SetWhite_Black || type == SetColorType.SetBlue_Black)
                m_color = new Color32(50, 50, 50, 255);
            else if (type == SetColorType.SetYellow_RoyalBlue)
                m_color = new Color32(71, 139, 255, 255);
            else if (type == SetColorType.SetBlue_White)
                m_color = new Color32(255, 255, 255, 255);
            else if (type == SetColorType.SetBlue_Plain)
                m_color = new Color32(245, 245, 245, 255);
        }
        return m_color;
    }

    /// <summary>
    /// 获取按钮的颜色
    /// </summary>
    public static Color GetBtnColor(EnumList.BtnStatus mbtnStatus, SetColorType type)
    {
        Color m_color = Color.white;
        // enter uses the selected colours and exit or normal the unselected ones, with
        // SetBlue_White and SetBlue_Plain staying white; disable returns grey with alpha 195
        // whatever the type.
        if (mbtnStatus == EnumList.BtnStatus.enter)
        {
            if (type == SetColorType.SetWhite_Black)
                m_color = Color.white;
            else if (type == SetColorType.SetBlue_Black)
                m_color = new Color32(120, 133, 161, 255);
            else if (type == SetColorType.SetYellow_RoyalBlue)
                m_color = new Color32(252, 195, 0, 255);
        }
        else if (mbtnStatus == EnumList.BtnStatus.exit || mbtnStatus == EnumList.BtnStatus.normal)
        {
            if (type == SetColorType.SetWhite_Black || type == SetColorType.SetBlue_Black)
                m_color = new Color32(50, 50, 50, 255);
            else if (type == SetColorType.SetYellow_RoyalBlue)
                m_color = new Color32(71, 139, 255, 255);
        }
        else if(mbtnStatus == EnumList.BtnStatus.disable)
            m_color = new Color32(195, 195, 195, 195);
        return m_color;
    }

    /// <summary>
    /// 获取颜色 蓝色
    /// </summary>
    public static Color32 GetColor()
    {
        // The same blue as the selected colour in GetColor and GetBtnColor.
        Color32 m_color = new Color32(120, 133, 161, 255);
        return m_color;
    }

    /// <summary>
    /// 获取颜色下的String
    /// </summary>
    public static string GetString(string _strname, bool mFlag = true)
    {
        string m_str = string.Empty;
        if (mFlag)
        {
            // Wraps the name in a Unity rich-text colour tag, white when mFlag is true and
            // near-black otherwise, with a space inserted before the name.
            m_str = "<color=#ffffff> " + _strname + "</color>";
        }
        else
        {
            m_str = "<color=#202020> " + _strname + "</color>";
        }
        return m_str;
    }

    /// <summary>
    /// 加载图片
    /// </summary>
    /// <param name="img">image.</param>
    /// <param name="_name">图片名称.</param>
    public static void LoadSprite(Image img, ImageType type, string _name )
    {
        // Resources.Load returns null when nothing is at the path and the as cast keeps it null,
        // so a missing image clears the sprite instead of throwing.
        img.sprite = Resources.Load(PicPath(type) + _name, typeof(Sprite)) as Sprite;
    }

    public static Texture LoadTexture(ImageType type, string _name)
    {
        return Resources.Load(PicPath(type) + _name, typeof(Texture)) as Texture;
    }

    public static string SetPicName(string _name, ImageType type)
    {
        // Returns the same Resources path that LoadSprite and LoadTexture would load, without
        // loading anything.
        string m_str = PicPath(type) + _name;
        return m_str;
    }

    /// <summary>
    /// 获取文件的地址
    /// </summary>
    public static string PicPath(ImageType type)
    {
        // An ImageType matched by no branch, such as none, yields an empty prefix.
        string m_str = string.Empty;
        if (type == ImageType.menu)
            m_str = menuPic;
        else if (type == ImageType.common)
            m_str = commonPic;
        else if (type == ImageType.brick)
            m_str = brickPic;
        else if (type == ImageType.huxing)
            m_str = huxingPic;
        else if (type == ImageType.CleanIcon)
            m_str = cleanIcon;
        else if (type == ImageType.DefaultIcon)
            m_str = defaultIcon;
        return m_str;
    }
    
    public static Transform SetCanvas()
    {
        return Singleton<UIManager>.Instance.GetUIcanvasTrans();
    }
    
    /// <summary>
    /// 错误信息
    /// </summary>
    public static void SetTips_Data(string str)
    {
        // Writes the code to the Unity error log with an error-code prefix.
        Debug.LogError("错误码：" + str);
    }
    
    public static Camera GetUICamera()
    {
        return Singleton<UIManager>.Instance.GetUICamera();
    }

    ///<Summary
    ///清除
    ///</Summary>
    public static void CleanScene()
    {
        SystemEvt.CleanData();
    }

    /// <summary>
    /// 添加藏品
    /// </summary>
    /// <returns>The add collection.</returns>
    public static IEnumerator OnAddCollection(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // On a completed request without error, the response is parsed as JSON and its data field
        // is shown as a fading tip; a failed request shows nothing.
        if (www.isDone && (www.error == null))
        {
            JsonData mapData = JsonMapper.ToObject(www.text);
            www.Dispose();
            JsonData result = mapData["data"];
            SetTips(true, result.ToString(), false);
        }
        SystemEvt.StopCorouttineAction(OnAddCollection(url));
    }

    /// <summary>
    /// 通过尺寸添加对象
    /// </summary>
    public static GameObject InitObj(GameObject m_parent, Vector2 m_sizeData, bool m_Editor = false)
    {
        GameObject m_obj;
        // In editor mode the given object itself is resized instead of spawning a
        // leftWrapContentBtn under it.
        if (m_Editor) 
            m_obj = m_parent;
        else
            m_obj = Singleton<UIManager>.Instance.AddPrefabs(m_parent.transform, "leftWrapContentBtn", Vector3.one);
        m_obj.GetComponent<RectTransform>().sizeDelta = m_sizeData;
        // The frame child is 2 units smaller on each axis, so 100 by 40 gives 98 by 38. The object
        // is returned inactive, and the caller has to activate it.
        Vector2 m_size = new Vector2(m_sizeData.x - 2, m_sizeData.y - 2);
        m_obj.transform.Find("frame").GetComponent<RectTransform>().sizeDelta = m_size;
        m_obj.SetActive(false);
        return m_obj;
    }

    /// <summary>
    /// 产品属性窗口
    /// </summary>
    public static void CloseAttr(AttrNameType m_type)
    {
        // The three structural types share the UIAttrParts window, wallpaper has its own, and any
        // other type closes nothing.
        if (m_type == AttrNameType.struct_hengliang || m_type == AttrNameType.struct_zhuzi || m_type == AttrNameType.struct_ditai)
            CommInter.OnCloseWindow(PanelName.UIAttrParts);
        else if (m_type == AttrNameType.wallpaper)
            CommInter.OnCloseWindow(PanelName.UIAttrWallpaper);
    }

    /// <summary>
    /// 根据属性名返回属性字符串
    /// </summary>
    public static string ByAttrTypeToName(AttrNameType m_type)
    {
        // Display names for the same four types CloseAttr handles; any other type gives an empty
        // string.
        string m_str = string.Empty;
        if (m_type == AttrNameType.struct_hengliang)
            m_str = "横梁";
        else if (m_type == AttrNameType.struct_zhuzi)
            m_str = "柱子";
        else if (m_type == AttrNameType.struct_ditai)
            m_str = "地台";
        else if (m_type == AttrNameType.wallpaper)
            m_str = "墙纸";
        return m_str;
    }

    /// <summary>
    /// 设置该项属性对象
    /// </summary>
    public static void ClosePnl(GameObject m_obj)
    {
        GameObject _obj = null;
        GameObject m_parent = m_obj.transform.parent.gameObject;
        // Looks for an object named Pnl at the parent and then at the grandparent, and hides the
        // first match; if neither is named Pnl, nothing is hidden.
        if(m_parent.name != "Pnl")
        {
            m_parent = m_parent.transform.parent.gameObject;
            if(m_parent.name== "Pnl")
                _obj = m_parent;
        }
        else
            _obj = m_parent;
        if (_obj)
            _obj.SetActive(false);
    }

    /// <summary>
    /// 是否放在物体上
    /// </summary>
    public static string ISPutPo(int m_id)
    {
        string m_str = string.Empty;
        // 0 means on the ground and 1 on an object; other ids return an empty string.
        if (m_id == 0)
            m_str = "地面上";
        else if (m_id == 1)
            m_str = "物体上";
        return m_str;
    }

    /// <summary>
    /// 适应大小
    /// </summary>
    public static void SetHeight(GameObject _parent)
    {
        Vector2 m_cellsize = _parent.GetComponent<GridLayoutGroup>().cellSize;
        Vector2 m_spacing = _parent.GetComponent<GridLayoutGroup>().spacing;
        int m_count = _parent.GetComponent<GridLayoutGroup>().constraintCount;
        int m_childCount = _parent.transform.childCount;
        // Rows are the child count divided by constraintCount, rounded up, so the grid needs a
        // column count above zero. Example: 7 children in 3 columns give 7 / 3 + 1 = 3 rows, and
        // the width is fixed at 280.
        if (m_childCount % m_count == 0)
            _parent.GetComponent<RectTransform>().sizeDelta = new Vector2(280, (m_childCount / m_count) * (m_cellsize.y + m_spacing.y));
        else
            _parent.GetComponent<RectTransform>().sizeDelta = new Vector2(280, (m_childCount / m_count + 1) * (m_cellsize.y + m_spacing.y));

        // The grandparent gets the same size, and the level above it is restacked with SortUI so
        // the sections that follow move to fit.
        _parent.transform.parent.parent.GetComponent<RectTransform>().sizeDelta = _parent.GetComponent<RectTransform>().sizeDelta;
        GameObject m_obj = _parent.transform.parent.parent.parent.gameObject;
        SortUI(m_obj);
    }

    /// <summary>
    /// 排序UI
    /// </summary>
    /// <param name="obj">需排列的Gameobj</param>
    public static void SortUI(GameObject obj)
    {
        // Stacks every child, active or not, from y 0 downward with 5 units between them, keeping
        // x and z, and grows obj's height as it goes. Example: heights 40 and 60 put the children
        // at 0 and -45 and leave m_height at -110.
        float m_height = 0;
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            Vector3 m_locaPos = obj.transform.GetChild(i).localPosition;
            Vector2 m_size = obj.transform.GetChild(i).GetComponent<RectTransform>().sizeDelta;
            obj.transform.GetChild(i).localPosition = new Vector3(m_locaPos.x, m_height, m_locaPos.z);
            m_height -= m_size.y + 5;
            obj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, -m_height);
        }
        // While the total stays under 500, the grandparent is resized to the content height plus
        // 5, which is 115 in the example above; taller content leaves it unchanged.
        if(Mathf.Abs(m_height) < 500)
        {
            RectTransform m_rect = obj.transform.parent.parent.GetComponent<RectTransform>();
            m_rect.sizeDelta = new Vector2(m_rect.sizeDelta.x, -m_height + 5);
        }
    }

    /// <summary>
    /// 设置属性滑块以及输入框
    /// </summary>
    public static void OnSliderAInput(MessageDef.OnLineAttribute m_Attr, GameObject mObj, bool is_Drag = true)
    {
        Slider m_slider = mObj.transform.Find("Slider").GetComponent<Slider>();
        // The x and y of arg_SectionValue become the slider's min and max; float.Parse throws on a
        // value that is not a number.
        m_slider.maxValue = m_Attr.arg_SectionValue.y;
        m_slider.minValue = m_Attr.arg_SectionValue.x;
        m_slider.value = float.Parse(m_Attr.arg_value);
        // The listener is added after the value is set, so the initial assignment sends no
        // message; with is_Drag false, slider moves send nothing at all.
        m_slider.onValueChanged.AddListener(delegate (float arg0)
        {
            if(is_Drag)
                SetAttributeSlider(m_Attr,arg0.ToString());
        });
        InputField m_input = mObj.transform.Find("InputField").GetComponent<InputField>();
        m_input.onEndEdit.AddListener(delegate (string str)
        {
            SetAttributeInput(m_Attr,str);
        });
    }

    private static void SetAttributeSlider(MessageDef.OnLineAttribute m_Attr, string m_value)
    {
        // Slider changes are dispatched with arg_ison true and typed input with false, so
        // receivers can tell the source; both copy the attribute and type from m_Attr.
        GameMessage<MessageDef.OnLineAttribute>.Dispatch(new MessageDef.OnLineAttribute()
        {
            arg_ison = true,
            arg_value = m_value,
            arg_LineAttr = m_Attr.arg_LineAttr,
            arg_type = m_Attr.arg_type
        });
    }

    private static void SetAttributeInput(MessageDef.OnLineAttribute m_Attr, string m_value)
    {
        GameMessage<MessageDef.OnLineAttribute>.Dispatch(new MessageDef.OnLineAttribute()
        {
            arg_ison = false,
            arg_value = m_value,
            arg_LineAttr = m_Attr.arg_LineAttr,
            arg_type = m_Attr.arg_type
        });
    }

    public static void SmallPanelState(string m_name, bool m_flag = false)
    {
        // A missing panel is ignored; m_name may be a path under the UI canvas.
        Transform m_pnl = CommonUtils.SetCanvas().Find(m_name);
        if (m_pnl != null)
            m_pnl.gameObject.SetActive(m_flag);
    }

    public static GameObject LoadProgressbar(int id,string name,string m_layer = "0")
    {
        // An id of 0 creates nothing and returns null.
        if (id == 0)
            return null;
        GameObject m_obj = Singleton<UIManager>.Instance.AddPrefabs(ShareFunction.CreateModelParent(), "modelProgress", Vector3.zero);
        // The object gets the given layer and is left inactive, scaled to one, at a very large
        // coordinate on every axis and renamed, for the caller to place and show.
        ReceiveMessage.SetLayer(m_obj, m_layer);
        m_obj.SetActive(false);
        m_obj.transform.position = new Vector3(2147483647f, 2147483647f, 2147483647f);
        m_obj.transform.localScale = Vector3.one;
        m_obj.name = name;
        return m_obj;
    }
}
