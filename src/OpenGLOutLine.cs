/*
 * Holds outline draw settings for one object and ties its lifecycle to StrokeMgr. Enabling or
 * disabling passes true or false to StrokeMgr.Display, and destruction calls StrokeMgr.Destroy.
 */
using UnityEngine;

public class OpenGLOutLine : MonoBehaviour
{
    StrokeMgr.GLType mGLType;
    public StrokeMgr.GLType MGLType
    {
        get
        {
            return mGLType;
        }

        set
        {
            mGLType = value;
        }
    }

    StrokeMgr.CabinetType cabinetType;
    public StrokeMgr.CabinetType CabinetType
    {
        get
        {
            return cabinetType;
        }

        set
        {
            cabinetType = value;
        }
    }

    StrokeMgr.DrawLineWay drwaLineWay;
    public StrokeMgr.DrawLineWay DrawLineWay
    {
        get
        {
            return drwaLineWay;
        }

        set
        {
            drwaLineWay = value;
        }
    }

    void OnEnable()
    {
        StrokeMgr.Display(true);
    }
    void OnDisable()
    {
        StrokeMgr.Display(false);
    }

    void OnDestroy()
    {
        StrokeMgr.Destroy();
    }

    public void OnRenderObject()
    {
            // Unity calls OnRenderObject after each camera renders; the outline is drawn with the
            // three settings only while EnumList._drawType is None.
            if (EnumList._drawType == EnumList.DrawType.None)
            {
                StrokeMgr.mStrokeCube(transform, mGLType, cabinetType, drwaLineWay);
            }
    }
}
