/*
 * Sets the label's colour from the toggle state, one colour when on and another when off; tog must
 * be assigned whenever text is.
 */
using UnityEngine;
using UnityEngine.UI;

public class PnlHover : MonoBehaviour {
    public UnityEngine.UI.Text text;
    public UnityEngine.UI.Toggle tog;

    public void OnTogChanged()
    {
        if (text != null)
        {
            if (tog.isOn)
            {
                text.color = new Color32(71, 139, 255, 255);
            }
            else
            {
                text.color = new Color32(66, 66, 66, 255);
            }
        }
    }
}
