/*
 * Binds the product tool bar to the model tool controller: Awake makes CommonFun the controller's
 * SelectType handler, Start wires each child Button named after a ToolSelect value except None,
 * and a click sends that tool name with the current model's category_id to CommonFun.
 */
using System;
using script;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 产品工具条(UIComm/ProductTool)：按钮名即工具名，点击或快捷键交给 OverrideModelToolPlaneController.CommonFun
/// </summary>
public class UIProductTool : MonoBehaviour
{
    void Awake()
    {
        OverrideModelToolPlaneController.SelectType = OverrideModelToolPlaneController.CommonFun;
    }

    void Start()
    {
        foreach (string name in Enum.GetNames(typeof(OverrideModelToolPlaneController.ToolSelect)))
        {
            if (name == OverrideModelToolPlaneController.ToolSelect.None.ToString())
                continue;
            Transform child = transform.Find(name);
            Button btn = child ? child.GetComponent<Button>() : null;
            if (btn == null)
                continue;
            // Each click handler keeps its own copy of the tool name.
            string m_name = name;
            btn.onClick.AddListener(() => OnTool(m_name));
        }
    }

    void OnTool(string m_name)
    {
        GameObject current = OverrideModelToolPlaneController.instance.pTool.current;
        ModelInfo info = current ? current.GetComponent<ModelInfo>() : null;
        // A click does nothing while no model is current or its record carries no json.
        if (info == null || info.info.json == null)
            return;
        OverrideModelToolPlaneController.CommonFun(m_name, info.info.json["category_id"].ToString());
    }

    void OnDestroy()
    {
        // SelectType is cleared only if it still holds CommonFun, so a handler set elsewhere after
        // Awake stays.
        if (OverrideModelToolPlaneController.SelectType == (Action<string, string>)OverrideModelToolPlaneController.CommonFun)
            OverrideModelToolPlaneController.SelectType = null;
    }
}
