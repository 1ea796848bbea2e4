/*
 * Holds references for a style content cell: name text, image, title and button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStyleCotent : MonoBehaviour
{
    public Text nameLab;
    public RawImage img;
    public Text titleLab;
    public Button btn;
}
