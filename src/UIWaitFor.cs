/*
 * Shows loading progress as a fill ring, a percentage and a done/total count. It subscribes to
 * UFrame's progress event in Init and unsubscribes on destroy.
 */
using System;
using Alchemy;
using UnityEngine;
using UnityEngine.UI;

public class UIWaitFor : UIBase
{
    public Image m_quan;

    public Text m_text;
    public Text m_modelText;

    private float m_value;

    public override bool Init(UIData data)
    {
        UFrame.IsWaitForProgressEvt += IsWaitForProgressEvt;
        return true;
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// For 3 of 8, the ratio is 0.375, the fill is 0.375, the text is "38%" (rounded up) and the
    /// counter reads "3/8".
    /// </summary>
    private void IsWaitForProgressEvt(float m_currNum, float m_Count)
    {
        m_value = m_currNum / m_Count;
        m_quan.fillAmount = m_value;
        m_text.text = Math.Ceiling(m_value * 100) + "%";
        m_modelText.text = (int) m_currNum + "/" + (int) m_Count;
    }

    protected override void OnDestroy()
    {
        UFrame.IsWaitForProgressEvt -= IsWaitForProgressEvt;
    }
}
