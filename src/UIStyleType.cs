/*
 * An empty panel: Init accepts any data, and Start only runs the base setup.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;


public class UIStyleType : UIBase
{
    public override bool Init(UIData data)
    {
        return true;
    }

    protected override void Start()
    {
        base.Start();
    }
}
