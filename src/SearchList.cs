/*
 * Requests a URL in a coroutine started through SystemEvt and passes the data field of the JSON
 * reply on to listeners.
 */
using LitJson;
using script.common;
using System.Collections;
using UnityEngine;

public class SearchList
{
    public static void Brand_Serach(string url)
    {
        SystemEvt.StartCoroutineAction.Invoke(OnSearch(url));
    }

    public static IEnumerator OnSearch(string url)
    {
        WWW www = new WWW(url);
        try
        {
            yield return www;
            // On a network error nothing is logged or dispatched.
            if (www.isDone && www.error == null)
            {
                JsonData result = JsonMapper.ToObject(www.text);
                www.Dispose();
                // A code of 100 marks a failure: the data text goes to the error log and nothing
                // is dispatched. Any other code sends data out as an IsArgData message.
                if (result["code"].ToString() == "100")
                {
                    CommonUtils.SetErrorLog(result["data"].ToString());
                }
                else
                {
                    JsonData data = result["data"];
                    GameMessage<MessageDef.IsArgData>.Dispatch(new MessageDef.IsArgData { arg_jsonData = data });
                }
            }
        }
        finally
        {
            www.Dispose();
        }
        SystemEvt.StopCorouttineAction.Invoke(OnSearch(url));
        yield return null;
    }
}
