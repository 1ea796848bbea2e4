/*
 * Drives a brand or category button. A click resets the slider page to 1, starts a list refresh
 * coroutine keyed by the object's name, and dispatches an IsBrand message carrying that name. For
 * the combination library the refresh uses the model package URL; any other type passes the plain
 * name. Hovering recolours the first child's Text.
 */
using script.common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class EnterAndExitFontColor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    //定义枚举
    public EnumList.ModelOrCombination m_type;
    PointerEnterExit pointerEnterExit;

     void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            UICommSliderPanel.pageIndex = 1;
            string brand = transform.name;
            if(m_type == EnumList.ModelOrCombination.CombinationLibrary)
            {
                StartCoroutine(FunctionInterFace.RefreshSpeciesList(string.Format(IUrl.ModelPackageList, brand, string.Empty), 0));
            }
            else
            {
                StartCoroutine(FunctionInterFace.RefreshSpeciesList(brand));
            }
            GameMessage<MessageDef.IsBrand>.Dispatch(
                     new MessageDef.IsBrand()
                     {
                         arg_id = brand
                     });
        });
    }

    /// <summary>
    /// 鼠标滑入组件
    /// </summary>
    public void OnPointerEnter(PointerEventData data)
    {
        // Expects the first child to carry a Text component.
        Transform trans = this.transform.GetChild(0);
        trans.GetComponent<Text>().color = new Color32(93, 148, 248, 255);
    }
    /// <summary>
    /// 鼠标离开组件
    /// </summary>
    public void OnPointerExit(PointerEventData data)
    {
        Transform trans = this.transform.GetChild(0);
        trans.GetComponent<Text>().color = new Color32(66, 66, 66, 255);
    }
}
