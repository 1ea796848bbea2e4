/*
 * Keeps this object across scenes, initializes UI and messaging, then opens the login window.
 */
using UnityEngine;

public class GameInit : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);//告诉unity不要摧毁
        Singleton<UIManager>.Instance.Init();
        Singleton<ReceiveMessage>.Instance.Initialize();//初始化消息模块
        CommInter.OnOpenWindow(PanelName.UILogin);
    }
}
