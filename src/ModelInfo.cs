/*
 * Gives each object carrying this component its own fresh CurrentGoodInfo record.
 */
using LitJson;
using script.common;
using UnityEngine;
using UnityEngine.UI;

public class ModelInfo : MonoBehaviour
{
    public CurrentGoodInfo info = new CurrentGoodInfo();
}
