/*
 * Highlights and picks materials, both from UI buttons and from 3D mesh parts. The UI handlers act
 * only when ChannelControll() is 0 and the object has a Button. On hover, while no material is
 * chosen, they dispatch OnTiHuanMaterialMat with the material of combineObj's child of the same
 * name. Exit calls UITihuanMaterial.Exit with uicolor. A click sets EnumList.tihuan to YES, which
 * locks the choice. In Free editor style, the 3D handlers tint _Color on hover, restore it on
 * exit, and choose the material on mouse down. mBackTex restores the texture captured in Start.
 */
using script.common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MouseEnter : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public GameObject combineObj;
    public string m_name;

    public Color iniColor;
    public Color inColor;

    /// <summary>
    /// Not serialized; it is filled in Start from the renderer's current main texture.
    /// </summary>
    [System.NonSerialized]
    public Texture2D mInitTex = null;
    public Color uicolor;

    void Start()
    {
        // Overwrites any hover colour set in the Inspector.
        inColor = new Color32(184, 255, 190, 255);
        if (GetComponent<Renderer>() != null)
        {
            // The as cast gives null when the main texture is not a Texture2D.
            mInitTex = GetComponent<Renderer>().material.mainTexture as Texture2D;
        }
    }

    //贴图复原
    public Texture2D mBackTex()
    {
        if (GetComponent<Renderer>() != null)
        {
            GetComponent<Renderer>().material.mainTexture = mInitTex;
        }
        // Returns the captured texture, or null if none was captured.
        return mInitTex;
    }

    //UI使用
    public void OnPointerEnter(PointerEventData data)
    {
        if (ShareFunction.ChannelControll() == 0)
        {
            if (gameObject.GetComponent<Button>())
            {
                // Hover previews only while tihuan is NO; once a click sets YES, hovering stops
                // dispatching.
                if (EnumList.tihuan == EnumList.TiHuanMaterial.NO)
                {
                    if (combineObj != null)
                    {
                        GameMessage<MessageDef.OnTiHuanMaterialMat>.Dispatch(new MessageDef.OnTiHuanMaterialMat()
                        {
                            arg_mat = combineObj.transform.Find(name).GetComponent<MeshRenderer>().material,
                        });

                        UITihuanMaterial.Enter();
                    }
                }
            }
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (ShareFunction.ChannelControll() == 0)
        {
            if (gameObject.GetComponent<Button>())
            {
                if (EnumList.tihuan == EnumList.TiHuanMaterial.NO)
                {

                    UITihuanMaterial.Exit(uicolor);
                }
            }
        }
    }


    public void OnPointerClick(PointerEventData data)
    {
        if (ShareFunction.ChannelControll() == 0)
        {
            if (gameObject.GetComponent<Button>())
            {
                // Unlike hover, a click does not check tihuan; it acts only when combineObj is set.
                if (combineObj != null)
                {
                    EnumList.tihuan = EnumList.TiHuanMaterial.YES;
                    GameMessage<MessageDef.OnTiHuanMaterialMat>.Dispatch(new MessageDef.OnTiHuanMaterialMat()
                    {
                        arg_mat = combineObj.transform.Find(name).GetComponent<MeshRenderer>().material,
                    });
                }
                UITihuanMaterial.Exit(uicolor);
            }
        }
    }

    //3D物体鼠标进入
    void OnMouseEnter()
    {
        if (GetComponent<Renderer>() != null)
        {
            if (MaterialTiHuanController.styleModel == MaterialTiHuanController.EditorStyle.Free)
            {
                GetComponent<Renderer>().material.SetColor("_Color", inColor);
                // Keeps the name of the part hovered most recently.
                m_name = transform.name;
            }
        }
    }

    void OnMouseExit()
    {
        if (GetComponent<Renderer>() != null)
        {
            if (MaterialTiHuanController.styleModel == MaterialTiHuanController.EditorStyle.Free)
            {

                // Restores iniColor as serialized, not a colour read from the material.
                GetComponent<Renderer>().material.SetColor("_Color", iniColor);
            }
        }
    }

    void OnMouseDown()
    {

        if (GetComponent<Renderer>() != null)
        {
            if (MaterialTiHuanController.styleModel == MaterialTiHuanController.EditorStyle.Free)
            {
                // Hands the clicked part's material to UITihuanMaterial as the current choice.
                UITihuanMaterial.mat = GetComponent<Renderer>().material;
                EnumList.tihuan = EnumList.TiHuanMaterial.YES;
            }

        }
    }

}
