/*
 * Sets a windowed resolution 80 pixels under the display size in each dimension, then initializes
 * SystemEvt.
 */
using script.common;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Main : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        UnityEngine.Screen.SetResolution(Screen.currentResolution.width - 80, Screen.currentResolution.height - 80, false);
        SystemEvt.InitManager();
    }
}
