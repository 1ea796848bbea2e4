/*
 * Provides DOTween helpers for UI motion: enter and exit slide a RectTransform's local X with
 * InOutCubic easing, and InitTips fades an image's alpha.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// UI动画
/// </summary>
public class UITween
{
    /// <summary>
    /// 初始化进场
    /// </summary>
    public static void InitEnter(RectTransform m_rectTrans, float m_endValue, float m_duration = 0.5f)
    {
        Tweener tweener = m_rectTrans.DOLocalMoveX(m_endValue, m_duration).SetEase(Ease.InOutCubic);
        // SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale
        // is 0.
        tweener.SetUpdate(true);
    }

    ///<summary>
    /// 初始化出场
    /// </summary>
    public static void InitExit(RectTransform m_rectTrans, float m_endValue, float m_duration = 0.5f)
    {
        Tweener tweener = m_rectTrans.DOLocalMoveX(m_endValue, m_duration).SetEase(Ease.InOutCubic);
        tweener.SetUpdate(true);
    }

    /// <summary>
    /// 初始提示
    /// </summary>
    public static void InitTips(UnityEngine.UI.Image m_img, float m_endValue, float m_duration = 0.5f)
    {
        // The color is set to white with the given alpha, so any existing tint on the image is
        // replaced during the fade.
        m_img.DOColor(new UnityEngine.Color(1f, 1f, 1f, m_endValue), m_duration);
    }
}
