/*
 * A tile style record: which kind of texture set it uses, the object it belongs to, its textures,
 * and a MatInfo holding size, alignment, line width, offsets and angle. One constructor clones a
 * record onto another object; the other fills one from raw layout values.
 */
using System.Collections.Generic;
using UnityEngine;

public class YZInfo
{
    public YZ_type YZ_Type;
    public GameObject thisObj;
    public List<Texture> texs;
    public Texture mainTex;
    public Texture origTex;

    public List<string> texturIds;
    public MatData.MatInfo matInfo = new MatData.MatInfo();

    /// <summary>
    /// The texs field is given the same list instance as the source, so changes to that list show
    /// in both records. The matInfo field is rebuilt from the source's MatInfo. The texturIds field
    /// is not copied.
    /// </summary>
    public YZInfo(GameObject obj, YZInfo info)
    {
        YZ_Type = info.YZ_Type;
        thisObj = obj;
        texs = info.texs;
        mainTex = info.mainTex;
        origTex = info.origTex;
        matInfo = new MatData.MatInfo(info.matInfo);
    }

    /// <summary>
    /// 初始化图片集合，可为实时图或者用户图
    /// </summary>
    /// <param name="_textures">图片集合</param>
    /// <param name="_YZType">图片类型，Program和NetWork</param>
    /// <param name="_alignment">对齐类型</param>
    /// <param name="_lineWidth">宽度</param>
    /// <param name="_width">物体长度</param>
    /// <param name="_height">物体宽度</param>
    public YZInfo(List<Texture> _textures, GameObject _obj, YZ_type _YZType = YZ_type.ProgramTex, AlignmentType _alignment = AlignmentType.LeftUp,
        float offsetX = 0, float offsetY = 0,
        float _angle = 0, float _lineWidth = 1.0f, float _width = 0.6f, float _height = 0.6f, Texture2D _mainTex = null)
    {
        // Only the layout values go into matInfo. origTex and texturIds stay unset, and mainTex is
        // null unless a texture is passed.
        YZ_Type = _YZType;
        thisObj = _obj;
        matInfo.width = _width;
        matInfo.height = _height;
        matInfo.aliType = _alignment;
        matInfo.lineWidth = _lineWidth;
        matInfo.ofstX = offsetX;
        matInfo.ofstY = offsetY;
        matInfo.angle = _angle;

        mainTex = _mainTex;
        texs = _textures;
    }
}
