/*
 * Adds hover behaviour to a button or toggle. Depending on m_Type, entering or leaving either
 * shows or hides a child panel, or recolours the text and images through CommonUtils.GetBtnColor.
 * Start looks up named children, caches the Button and Toggle, and records whether the control is
 * interactable. Each IsBtnInter message makes every instance read that state again and repaint in
 * normal or disable colours if it changed. OnInit and SetPnlActive do nothing while
 * CommonUtils.SetHouseTips(false) returns false, except on an object named "cleans".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 按钮交互管理类，需要挂载到每个按钮身上的脚本类
public class UIBtnHover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// 按钮上的文本框字（当鼠标悬停时其改变颜色）
    /// </summary>
    Text m_text;
    ///// <summary>
    ///// 按钮底部边框图片（当鼠标悬停时其改变颜色）
    ///// </summary>
    Image m_img;
    /// <summary>
    /// 面板，当鼠标悬停时其显示 （鼠标离开时，其隐藏）
    /// </summary>
    public GameObject m_pnl;
    /// <summary>
    /// Found only for the none type, from a child named "m_down".
    /// </summary>
    Image m_down;

    /// <summary>
    /// 按钮组件
    /// </summary>
    Button m_btn;
    Toggle m_togg;

    /// <summary>
    /// 记录 按钮 的交互状态    true：则按钮可交互；false：则按钮不可交互
    /// </summary>
    bool m_flag;

    /// <summary>
    /// 按钮类型枚举
    /// </summary>
    public enum mType
    {
        none,
        /// <summary>
        /// 当物体为Canvas。
        /// 悬停时显示 【m_pnl】下所有物体
        /// </summary>
        SetPnl,
        /// <summary>
        /// 仅为 m_pnl 显示
        /// </summary>
        SetTrue
    };
    /// <summary>
    /// 按钮类型
    /// </summary>
    public mType m_Type;

    private void Start()
    {
        // Images are looked up only for the none type. For the other types, OnInit (reached
        // through OnIsBtnInter) can recolour only the text.
        if (m_Type == mType.none)
        {
            Transform m_imgTrans = transform.Find("Image");
            if (m_imgTrans)
            {
                m_img = m_imgTrans.GetComponent<Image>();
            }

            Transform m_downTrans = transform.Find("m_down");
            if (m_downTrans)
            {
                m_down = m_downTrans.GetComponent<Image>();
            }
        }


        Transform m_textTrans = transform.Find("Text");
        if (m_textTrans)
        {
            m_text = m_textTrans.GetComponent<Text>();
        }

        // A child named "Pnl" replaces any panel assigned in the Inspector. Without one, the
        // Inspector value stays.
        Transform m_panelTrans = transform.Find("Pnl");
        if (m_panelTrans)
        {
            m_pnl = m_panelTrans.gameObject;
        }

        m_btn = this.gameObject.GetComponent<Button>();
        m_togg = this.gameObject.GetComponent<Toggle>();

        // This is the baseline for OnIsBtnInter, which repaints only when the state differs from
        // it.
        m_flag = OnIson();

        GameMessage<MessageDef.IsBtnInter>.msgHandler += OnIsBtnInter;

    }

    private void OnDestroy()
    {
        GameMessage<MessageDef.IsBtnInter>.msgHandler -= OnIsBtnInter;
    }

    /// <summary>
    /// 当鼠标悬停按钮时，激活按钮底下的子物体面板
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        if (m_Type == mType.SetPnl)
        {
            SetPnlActive(true);
        }
        else if (m_Type == mType.SetTrue)
        {
            // SetTrue bypasses the SetHouseTips gate that SetPnlActive applies. It requires m_pnl
            // to be set, either in the Inspector or by a "Pnl" child.
            m_pnl.SetActive(true);
        }
        else
        {
            // Controls that are not interactable get no hover styling.
            if (OnIson())
            {
                OnInit(EnumList.BtnStatus.enter);
            }
        }
    }
    /// <summary>
    /// 当鼠标离开按钮时，关闭按钮底下的子物体面板
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (m_Type == mType.SetPnl)
        {
            SetPnlActive(false);
        }
        else if (m_Type == mType.SetTrue)
        {
            m_pnl.SetActive(false);
        }
        else
        {
            if (OnIson())
            {
                OnInit(EnumList.BtnStatus.exit);
            }
            // The panel is hidden on exit even when the control is not interactable, whereas enter
            // shows it only when the control is interactable.
            if (m_pnl != null)
            {
                m_pnl.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 判断对应按钮是否可交互
    /// </summary>
    /// <returns></returns>
    private bool OnIson()
    {
        // If both a Button and a Toggle are present, the Toggle's value wins because it is read
        // last. With neither present, the result is false.
        bool interactable = false;
        if (m_btn)
        {
            interactable = m_btn.interactable;
        }
        if (m_togg)
        {
            interactable = m_togg.interactable;
        }
        return interactable;
    }
    /// <summary>
    /// 按钮初始化，设置鼠标悬停状态下的样式
    /// </summary>
    /// <param name="mbtnStatus"></param>
    /// <param name="m_pnlIson"></param>
    /// <returns></returns>
    public bool OnInit(EnumList.BtnStatus mbtnStatus, bool m_pnlIson = true)
    {
        // Every path returns false, including this early exit.
        if (!CommonUtils.SetHouseTips(false) && this.gameObject.name != "cleans")
        {
            return false;
        }

        bool entered = false;
        // Only the enter status shows the panel. Exit, normal and disable all hide it.
        if (mbtnStatus == EnumList.BtnStatus.enter)
        {
            entered = true;
        }

        if (m_pnl != null)
        {
            m_pnl.SetActive(entered);
        }

        if (m_text)
        {
            m_text.color = CommonUtils.GetBtnColor(mbtnStatus, CommonUtils.SetColorType.SetBlue_Black);
        }
        if (m_img)
        {
            m_img.color = CommonUtils.GetBtnColor(mbtnStatus, CommonUtils.SetColorType.SetBlue_Black);
        }
        if (m_down)
        {
            m_down.color = CommonUtils.GetBtnColor(mbtnStatus, CommonUtils.SetColorType.SetBlue_Black);
        }

        return false;
    }
    public void SetPnlActive(bool ison)
    {
        if (!CommonUtils.SetHouseTips(false) && this.gameObject.name != "cleans")
        {
            return;
        }
        if (m_pnl != null)
        {
            m_pnl.SetActive(ison);
        }
    }
    /// <summary>
    /// 通过外部调用该方法,刷新当前按钮的交互状态
    /// </summary>
    /// <param name="arg"></param>
    private void OnIsBtnInter(MessageDef.IsBtnInter arg)
    {
        // The stored flag is updated before repainting, so repeated messages without a change do
        // nothing.
        if (m_flag != OnIson())
        {
            m_flag = OnIson();
            if (m_flag)
            {
                OnInit(EnumList.BtnStatus.normal);
            }
            else
            {
                OnInit(EnumList.BtnStatus.disable);
            }
        }
    }
}
