/*
 * Provides the editing row for one handle on arg_obj, with position toggles, angle toggles, two
 * offset inputs and a delete button. Each change dispatches OnEditHandle with the current
 * position, the angle in degrees, the offset and the object. Delete dispatches with the delete
 * type and then destroys the row. The position and direction buttons each toggle their own panel
 * and broadcast OnIsHandPoDir.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStyleBaShouItem : MonoBehaviour
{
    public RawImage img;

    public Toggle[] positionTogg;
    public Button positionBtn;

    public Toggle[] directionTogg;
    public Button directionBtn;

    public Button deleteBtn;

    public GameObject positionPanel;
    public GameObject dirPanel;

    public InputField[] po_Input;

    public Toggle[] angelTogg;

    bool mPoFlag, mDirFlag;

    public GameObject arg_obj;
    /// <summary>
    /// These defaults are sent until a toggle turns on.
    /// </summary>
    YiGuiSystem.AnZhuangPosition arg_po = YiGuiSystem.AnZhuangPosition.RightDown;
    AngelType arg_angle = AngelType.angel_90;

    void Start()
    {
        po_Input[0].text = "0";
        po_Input[1].text = "0";
        mPoFlag = false;
        mDirFlag = false;

        deleteBtn.onClick.AddListener(OnDelete);

        positionBtn.onClick.AddListener(OnPosition);
        directionBtn.onClick.AddListener(OnDir);

        for (int i = 0; i < positionTogg.Length; i++)
        {
            Toggle togg = positionTogg[i];
            // Per-iteration copies, so each lambda keeps its own toggle and index instead of the
            // final loop value.
            int index = i;

            togg.onValueChanged.AddListener((bool a) =>
            {
                SetHandlePosition(togg, index);
            });
        }

        for (int i = 0; i < po_Input.Length; i++)
        {
            po_Input[i].onEndEdit.AddListener(SetHandleHor);
        }

        for (int j = 0; j < angelTogg.Length; j++)
        {
            Toggle togg = angelTogg[j];
            int index = j;

            angelTogg[j].onValueChanged.AddListener((bool a) =>
            {
                SetHandleAngel(togg, index );
            });
        }
    }


    void SetHandlePosition(Toggle toggle,int index)
    {
        // Only a toggle turning on updates the state. A toggle turning off also fires and is
        // ignored.
        if (toggle.isOn)
        {
          // The toggle's index is cast to the enum value numerically equal to it, so the order of
          // positionTogg must match AnZhuangPosition.
          arg_po= (YiGuiSystem.AnZhuangPosition)index;
            SetEditorHand(MessageDef.EditHandleType.editor);
        }
    }
   
    void SetHandleAngel(Toggle toggle, int index)
    {
        if (toggle.isOn)
        {
            arg_angle= (AngelType)index;
            SetEditorHand(MessageDef.EditHandleType.editor);
        }
    }

    void SetHandleHor(string arg0)
    {
        SetEditorHand(MessageDef.EditHandleType.editor);
    }

    void SetEditorHand(MessageDef.EditHandleType m_type)
    {
           float distX, distY;
           // Unparsable text gives 0, because TryParse writes 0 to its out value on failure.
           float.TryParse(po_Input[0].text, out distX);
           float.TryParse(po_Input[1].text, out distY);
           GameMessage<MessageDef.OnEditHandle>.Dispatch(new MessageDef.OnEditHandle { arg_position = arg_po, arg_angle = ArgAngel(arg_angle), arg_dist = new Vector2(distX, distY), arg_obj = arg_obj,arg_type=m_type });
    }

    int ArgAngel(AngelType type)
    {
        // Any AngelType other than the four listed maps to 0 degrees.
        int a = 0;
        if (type == AngelType.angel_0)
        {
            a = 0;
        }
        else if (type == AngelType.angel_90)
        {
            a = 90;
        }
        else if (type == AngelType.angel_180)
        {
            a = 180;
        }
        else if (type == AngelType.angel_270)
        {
            a = 270;
        }
        return a;
    }

    void OnDelete()
    {
        // The delete message goes out while the row still exists. Destroy takes effect at the end
        // of the frame.
        SetEditorHand(MessageDef.EditHandleType.delete);
        Destroy(gameObject);
    }

    void OnPosition()
    {
        mPoFlag = !mPoFlag;
        positionPanel.SetActive(mPoFlag);
        // Both buttons send the same message with their own flag, so receivers cannot tell which
        // panel changed.
        GameMessage<MessageDef.OnIsHandPoDir>.Dispatch(new MessageDef.OnIsHandPoDir { arg_ison = mPoFlag });
    }

    void OnDir()
    {
        mDirFlag = !mDirFlag;
        dirPanel.SetActive(mDirFlag);
        GameMessage<MessageDef.OnIsHandPoDir>.Dispatch(new MessageDef.OnIsHandPoDir { arg_ison = mDirFlag });

    }
}
