/*
 * Switches VR on and off through static calls. OpenVrSet hides the camera named UI Camera and
 * starts a coroutine that spawns the VR prefab from Resources, loads a VRTK SDK setup and moves
 * the rig to the house centre. CloseVrSet shows the UI camera again, unloads the SDK setup and
 * destroys the rig. Both use the static uiCam and CameraRig fields, so CloseVrSet can only undo
 * what an earlier OpenVrSet recorded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.XR;
using VRTK;
using script.common;

public class VRCameraMgr : MonoBehaviour
{
    static string deviceName = null;

    static Camera uiCam;
    static GameObject CameraRig;

    public static void CloseVrSet()
    {
        if (uiCam != null) uiCam.gameObject.SetActive(true);
        if (VRTK_SDKManager.instance != null)
            VRTK_SDKManager.instance.UnloadSDKSetup(true);
        if (CameraRig != null)
            Destroy(CameraRig);
    }

    public static void OpenVrSet()
    {
        #region Use VRTK

        Camera[] cams = Camera.allCameras;
        for (int i = 0; i < cams.Length; i++)
        {
            if (cams[i].name == "UI Camera")
            {
                uiCam = cams[i];
                uiCam.gameObject.SetActive(false);
            }
        }

        SystemEvt.StartCoroutineAction(OpenVR());
        #endregion
    }

    static IEnumerator OpenVR()
    {
        GameObject VR = Instantiate<GameObject>(Resources.Load<GameObject>("VR"));
        Resources.UnloadUnusedAssets();
        VR.name = "VR";

        CameraRig = VR;

        VR.transform.position = Vector3.zero;
        VR.transform.localScale = Vector3.one;

        VRTK_SDKManager.instance.TryLoadSDKSetup(3, true, VRTK_SDKManager.instance.setups);
        new SetVrPosition(VR);

        yield return null;
    }

    public static void SetEnabled()
    {
        // Enables XR rendering only for the MVR project and only when it is off, then logs the new
        // state.
        if (EnumList.payProject == EnumList.PayProjec.MVR && !XRSettings.enabled)
        {
            XRSettings.enabled = true;
            CommonUtils.SetLog(EnumList.payProject + "===" + XRSettings.enabled);
        }
    }

}
