/*
 * Moves UI focus from the selected control to a neighbouring Selectable, using a search direction
 * kept in the shared Controller.searchSort. Each step first whitens the control highlighted last
 * time (Controller.oldObj), then looks for a neighbour in the current direction. When one is
 * found, it is tinted green, recorded as the new oldObj and selected. When none is found, the
 * direction rotates down, right, left, up and the search repeats, as long as the control has a
 * neighbour in some direction. The chosen direction stays in Controller between calls, so the next
 * step starts from it.
 */
using script.common;
using script.loginRegister;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class KeyTabCtr : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    /// <summary>
    /// Taken lazily from EventSystem.current on the first call; if no EventSystem exists yet it
    /// stays null, the method does nothing, and the lookup is retried on the next call.
    /// </summary>
    EventSystem _system;
    bool _isSelect = false;

    public void LoginTabCt()
    {
        if (_system == null)
        {
            _system = EventSystem.current;
        }

        // A Space press in this frame skips the whole step, leaving both the highlight and the
        // selection as they were.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            return;
        }

        BackColor();
        if (_system != null && _system.currentSelectedGameObject != null)
        {
            // Expects the selected object to carry a Selectable; the neighbour found here goes
            // into the shared Controller.next, which SetColor then reads.
            switch (script.loginRegister.Controller.searchSort)
            {
                case script.loginRegister.Controller.SearchSort.down:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>()
                        .FindSelectableOnDown();
                    break;
                case script.loginRegister.Controller.SearchSort.right:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>()
                        .FindSelectableOnRight();
                    break;
                case script.loginRegister.Controller.SearchSort.left:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>()
                        .FindSelectableOnLeft();
                    break;
                case script.loginRegister.Controller.SearchSort.up:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>()
                        .FindSelectableOnUp();
                    break;
            }


            CommonUtils.SetLog("-----" + script.loginRegister.Controller.next + "==" +
                               script.loginRegister.Controller.searchSort);

            if (script.loginRegister.Controller.next != null)
            {
                SetColor();
                script.loginRegister.Controller.oldObj = script.loginRegister.Controller.next.gameObject;
                _system.SetSelectedGameObject((script.loginRegister.Controller.next).gameObject,
                    new BaseEventData(_system));
            }
            else
            {
                // Example: searchSort is down and the field has nothing below it but has a button
                // to its right. This pass finds null, SetDirect switches to right, HasNeighbour is
                // true, and the recursive pass selects the button. HasNeighbour checks all four
                // directions and SetDirect cycles through all four, so the retries reach a
                // direction that yields a neighbour. A control with no neighbours leaves the
                // selection where it is.
                SetDirect();
                if (HasNeighbour())
                {
                    LoginTabCt();
                }
            }
        }
    }

    /// <summary>
    /// Advances the shared direction one step in the cycle down, right, left, up, then back to
    /// down.
    /// </summary>
    void SetDirect()
    {
        switch (script.loginRegister.Controller.searchSort)
        {
            case script.loginRegister.Controller.SearchSort.down:
                script.loginRegister.Controller.searchSort = script.loginRegister.Controller.SearchSort.right;
                break;
            case script.loginRegister.Controller.SearchSort.right:
                script.loginRegister.Controller.searchSort = script.loginRegister.Controller.SearchSort.left;
                break;
            case script.loginRegister.Controller.SearchSort.left:
                script.loginRegister.Controller.searchSort = script.loginRegister.Controller.SearchSort.up;
                break;
            case script.loginRegister.Controller.SearchSort.up:
                script.loginRegister.Controller.searchSort = script.loginRegister.Controller.SearchSort.down;
                break;
        }
    }

    private bool HasNeighbour()
    {
        Selectable s = _system.currentSelectedGameObject.GetComponent<Selectable>();
        return s.FindSelectableOnDown() != null || s.FindSelectableOnRight() != null ||
               s.FindSelectableOnLeft() != null || s.FindSelectableOnUp() != null;
    }

    /// <summary>
    /// Only Button and Toggle targets are tinted, and they must also have an Image; other
    /// Selectables are selected with no colour change.
    /// </summary>
    void SetColor()
    {
        if (script.loginRegister.Controller.next.GetComponent<Button>() ||
            script.loginRegister.Controller.next.GetComponent<Toggle>())
        {
            script.loginRegister.Controller.next.GetComponent<Image>().color = Color.green;
        }
    }


    /// <summary>
    /// The truthiness test on oldObj is Unity's object check, so a destroyed earlier highlight is
    /// skipped as well as a null one.
    /// </summary>
    void BackColor()
    {
        if (script.loginRegister.Controller.oldObj)
        {
            if (script.loginRegister.Controller.oldObj.GetComponent<Button>() ||
                script.loginRegister.Controller.oldObj.GetComponent<Toggle>())
            {
                script.loginRegister.Controller.oldObj.GetComponent<Image>().color = Color.white;
            }
        }
    }

    /// <summary>
    /// Same walk as LoginTabCt without the log line; its retry recurses into itself, and both
    /// methods share direction and highlight state through Controller.
    /// </summary>
    public void RegisterTabCtr()
    {
        if (_system == null)
        {
            _system = EventSystem.current;
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            return;
        }

        BackColor();
        if (_system != null && _system.currentSelectedGameObject != null)
        {
            switch (script.loginRegister.Controller.searchSort)
            {
                case script.loginRegister.Controller.SearchSort.down:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>()
                        .FindSelectableOnDown();
                    break;
                case script.loginRegister.Controller.SearchSort.right:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>()
                        .FindSelectableOnRight();
                    break;
                case script.loginRegister.Controller.SearchSort.left:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>()
                        .FindSelectableOnLeft();
                    break;
                case script.loginRegister.Controller.SearchSort.up:
                    script.loginRegister.Controller.next = _system.currentSelectedGameObject.GetComponent<Selectable>()
                        .FindSelectableOnUp();
                    break;
            }

            if (script.loginRegister.Controller.next != null)
            {
                SetColor();
                script.loginRegister.Controller.oldObj = script.loginRegister.Controller.next.gameObject;
                _system.SetSelectedGameObject((script.loginRegister.Controller.next).gameObject,
                    new BaseEventData(_system));
            }
            else
            {
                SetDirect();
                if (HasNeighbour())
                {
                    RegisterTabCtr();
                }
            }
        }
    }

    /// <summary>
    /// Sets _isSelect when this object gains the selection; OnDeselect clears it again.
    /// </summary>
    public void OnSelect(BaseEventData eventData)
    {
        _isSelect = true;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        _isSelect = false;
    }
}
