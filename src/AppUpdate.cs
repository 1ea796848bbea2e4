/*
 * Runs at startup: fixes a windowed resolution, turns VR off, and quits when Escape is pressed,
 * checked every frame. Start fetches JSON from IUrl.NewPCUrl in a coroutine and compares the
 * server's version with Application.version. When the server's version is higher, it opens a tips
 * window whose button launches Update.exe from the folder above the data path and then quits the
 * app.
 */
using script.common;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AppUpdate : MonoBehaviour {
    public const string updateUrl = "/Update.exe";//exe文件
    private Vector2 screen;

    private void Awake()
    {
        Screen.SetResolution(1244, 700, false);
        //关闭VR
        VRCameraMgr.CloseVrSet();
    }

    void Start () {
        NewVersionCheck();
    }

    void Update()
    {
        Quit();
    }

    /// <summary>
    /// 模拟Android退出按钮
    /// </summary>
    public void Quit()
    {
        // A new QuickKeyCtr is made on each frame's call; the app exits only when its KeyDown
        // reports Escape.
        QuickKeyCtr quickKeyCtr = new QuickKeyCtr();
        if (quickKeyCtr.KeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    private void NewVersionCheck() {
        StartCoroutine(UpdateVersions(Application.version, IUrl.NewPCUrl));
    }

    /// <summary>
    /// get update data
    /// </summary>
    /// <param name="version"></param>
    /// <param name="versionUrl"></param>
    /// <returns></returns>
    public IEnumerator UpdateVersions(string version, string versionUrl)
    {
        // Any request error skips the check silently, so no window appears when the server cannot
        // be reached.
        WWW www = new WWW(versionUrl);
        yield return www;
        if (www.isDone && www.error == null) {
            LitJson.JsonData jd = LitJson.JsonMapper.ToObject(www.text);
            // Reads the first entry of the "shijia" array; the keys serverVersion, updateurl and
            // upgradeinfo must be present.
            LitJson.JsonData strTemProject = jd["shijia"];
            string serverVersion = strTemProject[0]["serverVersion"].ToString();
            string versionnUrl = strTemProject[0]["updateurl"].ToString();
            string upgradeinfo = strTemProject[0]["upgradeinfo"].ToString();

            if (VersionCheck(version, serverVersion))
            {
                CreatUpdateControlPlane(serverVersion, versionnUrl, upgradeinfo);
            }
        }
    }

    /// <summary>
    /// bool variable
    /// true be update version
    /// false be right now version
    /// </summary>
    /// <param name="localVersion"></param>
    /// <param name="serverVersion"></param>
    /// <returns></returns>
    private bool VersionCheck(string localVersion, string serverVersion) {
        // Compares major, then minor, then patch as integers, so "1.10.0" is newer than "1.9.0".
        // For example, local 1.2.9 and server 1.3.0 give true, and equal versions give false. Both
        // strings need at least three dot-separated integer parts, otherwise indexing or int.Parse
        // throws.
        bool needUpdate = false;
        string[] currVersions = localVersion.Split('.');
        string[] serverVersions = serverVersion.Split('.');
        if (int.Parse(serverVersions[0]) > int.Parse(currVersions[0]))
        {
            needUpdate = true;
        }
        else if (int.Parse(serverVersions[0]) == int.Parse(currVersions[0]))
        {
            if (int.Parse(serverVersions[1]) > int.Parse(currVersions[1]))
            {
                needUpdate = true;
            }
            else if (int.Parse(serverVersions[1]) == int.Parse(currVersions[1]))
            {
                if (int.Parse(serverVersions[2]) > int.Parse(currVersions[2]))
                {
                    needUpdate = true;
                }
            }
        }
        return needUpdate;
    }

    /// <summary>
    /// Get path
    /// </summary>
    /// <returns></returns>
    private string URL()
    {
        string newpath = null;
        string path = Application.dataPath;
        // Splits on '/', drops the last segment and rejoins with '/'; for example,
        // "C:/Game/App_Data" gives "C:/Game".
        string[] sArray = path.Split(new char[] { '/' });
        //去掉最后一个文件夹
        for (int i = 0; i < sArray.Length-1; i++)
        {
            if (i == 0)
            {
                newpath += sArray[i];
            }
            else
            {
                newpath += "/" + sArray[i];
            }
        }
        return newpath;
    }


    /// <summary>
    /// open update control plane
    /// </summary>
    private void CreatUpdateControlPlane(string _version, string  newVersionUrl,string m_upgradeinfo) {
        CommInter.OnOpenWindow(PanelName.UICommonTips, new UICommonTipData("软件更新", m_upgradeinfo, string.Empty, TipsType.softUpdate,
                               new UICommonTipData.OnFunc0Btn(() => this.StartCoroutine(OpenExe())), null, null, null), true, null);
    }
    private IEnumerator OpenExe()
    {
        //需要先打开Updates目录下exe文件，不能关闭当前Project
        Application.OpenURL(URL() + updateUrl);
        // Quit waits for the end of the frame, so OpenURL is issued before the app exits.
        yield return new WaitForEndOfFrame();
        Application.Quit();
    }
}
