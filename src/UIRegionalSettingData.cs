/*
 * Carries one YZInfo's floor material settings into UIRegionalSetting.Init, copying the numbers
 * and alignment from info.matInfo and keeping references to the textures, the target object and
 * the YZInfo itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIRegionalSettingData : UIData
{
    public float m_width;
    public float m_x;
    public float m_y;
    public float m_angle;
    //材质贴图
    public Texture m_Maintexture;
    //文件贴图
    public List<Texture> m_texture;

    public AlignmentType m_alignment;
    public GameObject m_obj;
    public YZInfo m_info;

    public UIRegionalSettingData(YZInfo info)
    {
        m_alignment = info.matInfo.aliType;
        m_width = info.matInfo.lineWidth;
        m_x = info.matInfo.ofstX;
        m_y = info.matInfo.ofstY;
        m_angle = info.matInfo.angle;
        m_Maintexture = info.mainTex;
        // The list is shared, not copied, so the panel's edits to it also reach info.texs.
        m_texture = info.texs;
        m_obj = info.thisObj;
        m_info = info;

    }
}
