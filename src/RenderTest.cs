/*
 * A triple click on this element hides its parent and runs RenderCtrl.EndRend as a coroutine
 * through SystemEvt. The RenderCtrl is found on the object named "rendCtrl", which ends the
 * current render.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Concurrent;
using LitJson;
using UnityEngine.Networking;
using Newtonsoft.Json;
using UnityEngine.EventSystems;
using script.common;

public class RenderTest : MonoBehaviour , IPointerClickHandler {



    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (eventData.clickCount == 3)
        {
            this.transform.parent.gameObject.SetActive(false);
            SystemEvt.StartCoroutineAction.Invoke(GameObject.Find("rendCtrl").GetComponent<RenderCtrl>().EndRend());
        }
    }

   
}
