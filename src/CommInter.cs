/*
 * Wraps UIManager window calls, naming each window by its PanelName enum member. It also loads a
 * texture by id into a RawImage through a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using script.common;

public class CommInter
{
    /// <summary>
    /// 开启窗口
    /// </summary>
    /// <param name="m_nameStr"></param>
    public static void OnOpenWindow(PanelName m_nameStr, UIData data = null, bool mFlag = true, Transform rootTrans = null)
    {
        // Every window opened this way uses the DefUI transition type.
        Singleton<UIManager>.Instance.OpenWindow(m_nameStr.ToString(), data, mFlag, rootTrans, UIManager.UITrasType.DefUI);
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    /// <param name="m_nameStr"></param>
    public static void OnCloseWindow(PanelName m_nameStr, bool m_ison = true)
    {
        Singleton<UIManager>.Instance.CloseWindow(m_nameStr.ToString(), m_ison);
    }


    public static void OnLoadImg(RawImage m_rawImg, int m_id)
    {
        SystemEvt.StartCoroutineAction(LoadImg(m_rawImg, m_id));
    }

    /// <summary>
    /// When the loader finishes with a null result, the image is left unchanged. The Unity object
    /// check skips an image destroyed during the wait.
    /// </summary>
    static IEnumerator LoadImg(RawImage m_rawImg, int m_id)
    {
        var www = MatData.GetTextur(m_id);
        while (www.MoveNext())
        {
            yield return Message_Deal.IEwaitForEndOfFrame;
        }
        if (www.Current == null)
        {
            yield break;
        }

        if (m_rawImg)
            m_rawImg.texture = www.Current as Texture;
    }
}
