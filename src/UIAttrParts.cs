/*
 * The size panel of a pillar, beam or platform. "m_bg/title" names the structure; the rows
 * "m_bg/length", "m_bg/width" and "m_bg/height" (each a "Slider" and an "InputField") show x, z
 * and y of UIAttrPartsData in mm, within their ranges, editable unless locked. An edit sends
 * OnAttr (arg_ison false) with the new sizes, which ModelAttribute_Struc applies to the structure;
 * an OnAttr with arg_ison set (the structure scaled by its handles) refreshes the rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAttrParts : UIBase
{
    private static readonly string[] rowNames = { "length", "width", "height" };

    private Slider[] m_slider;
    private InputField[] m_input;
    private List<MessageDef.OnAttrData> m_attrData;
    private AttrNameType m_type;
    private bool m_showing;

    public override bool Init(UIData data)
    {
        UIAttrPartsData mMyData = data as UIAttrPartsData;
        if (mMyData == null || mMyData.attr == null || mMyData.attr.arg_AttrData == null)
            return false;
        m_type = mMyData.type;
        if (m_slider == null)
        {
            m_slider = new Slider[rowNames.Length];
            m_input = new InputField[rowNames.Length];
            for (int i = 0; i < rowNames.Length; i++)
            {
                int index = i;
                Transform row = transform.Find("m_bg/" + rowNames[i]);
                m_slider[i] = row.Find("Slider").GetComponent<Slider>();
                m_input[i] = row.Find("InputField").GetComponent<InputField>();
                m_slider[i].onValueChanged.AddListener((float value) => OnEdit(index, value));
                m_input[i].onEndEdit.AddListener((string str) =>
                {
                    float value;
                    if (float.TryParse(str, out value))
                        OnEdit(index, value);
                    else
                        Show();
                });
            }
            Button closeBtn = transform.Find("m_bg/closeBtn").GetComponent<Button>();
            closeBtn.onClick.AddListener(() => CommonUtils.CloseAttr(m_type));
            GameMessage<MessageDef.OnAttr>.msgHandler += OnAttr;
        }
        transform.Find("m_bg/title").GetComponent<Text>().text = CommonUtils.ByAttrTypeToName(m_type);
        m_attrData = mMyData.attr.arg_AttrData;
        Show();
        return true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameMessage<MessageDef.OnAttr>.msgHandler -= OnAttr;
    }

    private void OnAttr(MessageDef.OnAttr arg)
    {
        if (arg.arg_ison && arg.arg_type == m_type && arg.arg_AttrData != null)
        {
            m_attrData = arg.arg_AttrData;
            Show();
        }
    }

    private void Show()
    {
        m_showing = true;
        for (int i = 0; i < rowNames.Length && i < m_attrData.Count; i++)
        {
            MessageDef.OnAttrData d = m_attrData[i];
            m_slider[i].minValue = d.arg_minValue;
            m_slider[i].maxValue = d.arg_maxValue;
            m_slider[i].value = d.arg_value;
            m_input[i].text = d.arg_value.ToString();
            m_slider[i].interactable = !d.arg_onLock;
            m_input[i].interactable = !d.arg_onLock;
        }
        m_showing = false;
    }

    private void OnEdit(int index, float value)
    {
        if (m_showing || index >= m_attrData.Count)
            return;
        MessageDef.OnAttrData d = m_attrData[index];
        d.arg_value = Mathf.Round(Mathf.Clamp(value, d.arg_minValue, d.arg_maxValue));
        Show();
        GameMessage<MessageDef.OnAttr>.Dispatch(new MessageDef.OnAttr()
        {
            arg_ison = false,
            arg_AttrData = m_attrData,
            arg_type = m_type
        });
    }
}
