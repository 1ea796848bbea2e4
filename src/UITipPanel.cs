/*
 * Tip panel component with image and text fields. Its Awake and OnEnable bodies are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using script.common;
public class UITipPanel : MonoBehaviour
{

    Image m_img;

    Text m_text;
    private void Awake()
    {
    }


    private void OnEnable()
    {

    }

}
