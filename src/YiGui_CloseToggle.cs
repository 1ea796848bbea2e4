/*
 * Handles one category thumbnail toggle in the menu. On Start it joins the parent's ToggleGroup if
 * there is one, applies m_ison and keeps its label styled through CommonUtils.SetText. When the
 * toggle turns on while DingZhi_UIControl.m_ToggISOn is false, that change only sets the flag back
 * to true. Otherwise it clears the search, records its name as the current menu ID, rebuilds the
 * child menu entries from DownYiGuiGoods.dataList and starts loading textures. Hovering shows a
 * direct child that has the same name as this object.
 */
using System.Collections.Generic;
using script.Data;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 柜体图标缩略图
/// </summary>
public class YiGui_CloseToggle : MonoBehaviour , IPointerEnterHandler , IPointerExitHandler {

    public bool m_ison;
    public ToggleGroup m_toggGroup;

    // Use this for initialization
    void Start () {
        Toggle togg = GetComponent<Toggle> ();
        // Needs a child named Label with a Text component, or Start throws here.
        Text text = gameObject.transform.Find ( "Label" ).GetComponent<Text> ();

        m_toggGroup = togg.transform.parent.GetComponent<ToggleGroup> ();
        if (m_toggGroup) {
            togg.group = m_toggGroup;
        }

        togg.isOn = m_ison;

        CommonUtils.SetText ( text , togg.isOn );
        togg.onValueChanged.AddListener (
            ( bool isOn ) => {
                if (togg.isOn) {
                    if (!DingZhi_UIControl.m_ToggISOn) {
                        DingZhi_UIControl.m_ToggISOn = true;
                        // Returning here also skips the label update at the end of the listener.
                        return;
                    }

                    GameMessage<MessageDef.IsCleanYGSearch>.Dispatch ( new MessageDef.IsCleanYGSearch () );
                    ToolController.currentMenuID = this.name;
                    GetChildInfo ();

                    script.common.SystemEvt.StartCoroutineAction ( DingZhi_UIControl.LoadTexture ( this.name , string.Empty , 0 , string.Empty ) );
                }

                CommonUtils.SetText ( text , togg.isOn );
            } );
    }

    public void OnPointerEnter ( PointerEventData data ) {
        // Transform.Find with a plain name searches only direct children, and it returns null when
        // no child carries this object's own name.
        transform.Find ( transform.name ).gameObject.SetActive ( true );
    }

    public void OnPointerExit ( PointerEventData data ) {
        transform.Find ( transform.name ).gameObject.SetActive ( false );
    }

    private void GetChildInfo () {
        List<Datas> ls;
        // Adds one level-2 entry titled with the first item's second_name, then one level-3 entry
        // for each item; nothing is added when the list is missing or empty.
        if (DownYiGuiGoods.dataList.TryGetValue ( name , out ls ) && ls.Count != 0) {
            string id = this.name;
            string title = ls[ 0 ].second_name.ToString();
            DingZhi_UIControl.MenuChildType ( 2 , id , title , false );

            for (int i = 0 ; i < ls.Count ; i++) {
                id = ls[ i ].third_id.ToString();
                title = ls[ i ].third_name.ToString();
                DingZhi_UIControl.MenuChildType ( 3 , id , title , false );
            }
        }
    }
}
