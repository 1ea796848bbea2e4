/*
 * Follows each finger that touches outside the UI with its own coroutine and reports two things to
 * Gesture. It sends ClickNoUI when the touch begins, and ShortClickE when the finger lifts quickly
 * without moving far. ClickUpdate must be called every frame to spot new fingers. fingerIndex
 * keeps one routine per finger ID until that routine ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class TapDetector : MonoBehaviour {

    public int maxTapDisplacementAllowance = 5;
    public float shortTapTime = 0.2f;
    public float longTapTime = 0.8f;
    public float minChargeTime = 0.15f;
    private int finger;//手指

    public static float tapPosDeviation = 10f;
    public static RaycastHit hitTouch;
    private List<int> fingerIndex = new List<int>();

    private enum _ChargeState
    {
        Clear = 0,
        Charging = 1,
        Charged = 2
    }
    public void ClickUpdate()
    {
        if (Input.touchCount > 0)
        {
            foreach (Touch t in Input.touches)
            {

                // A finger already in fingerIndex has a routine running, so it is skipped; touches
                // that start over a UI object get no routine.
                if (fingerIndex.Count == 0 || !fingerIndex.Contains(t.fingerId))
                {
                    if (!EventSystem.current.IsPointerOverGameObject(t.fingerId))
                    {
                        StartCoroutine(FingerRoutine(t.fingerId));
                        finger = t.fingerId;
                    }
                    
                }
            }
        }
    }

    private IEnumerator FingerRoutine(int index)
    {
        bool restarted = fingerIndex.Contains(index);
        if (!restarted)
        {
            fingerIndex.Add(index);
        }
        Touch touch = Gesture.GetTouch(index);
        float startTime = Time.time;
        Vector2 startPos = touch.position;
        Vector2 lastPos = startPos;
        bool longTap = false;
        // 长按蓄力的初始状态
        _ChargeState chargeState = _ChargeState.Clear;

        float startTimeCharge = Time.time;
        Vector2 startPosCharge = touch.position; ;
        // 直接单击屏幕

        if (touch.phase == TouchPhase.Began)
        {
            if (!EventSystem.current.IsPointerOverGameObject(touch.fingerId))
            {
                Gesture.ClickNoUI();
            }
        }

        while (true)
        {
            touch = Gesture.GetTouch(index);
            // GetTouch returns a default Touch with zero position once the finger is gone, which
            // ends tracking.
            if(touch.position== Vector2.zero)
            {
                break;
            }
            Vector2 curPos = touch.position;
            if (((Time.time - startTimeCharge) > minChargeTime) && chargeState == _ChargeState.Clear)
            {
                chargeState = _ChargeState.Charging;
                startPosCharge = curPos;
            }
            else if ((Time.time - startTimeCharge) > minChargeTime && chargeState == _ChargeState.Charging && Vector3.Distance(curPos, startPosCharge) > tapPosDeviation)
            {
                // Moving more than tapPosDeviation (10) while charging restarts tracking. The new
                // routine resets startTime, and yield break skips the Remove below, so the index
                // stays registered for the new routine.
                chargeState = _ChargeState.Clear;

                 StartCoroutine(FingerRoutine(index));
                 yield break;
            }
            
            // 等待一段时间，来示别是长按还是短按
            if (!longTap && ((Time.time - startTime) > longTapTime) && (Vector2.Distance(lastPos, startPos) < maxTapDisplacementAllowance))
            {
                Debug.Log("changAn");
                longTap = true;
            }
            lastPos = curPos;
            yield return null;
        }
        
        // Example with the defaults: a finger released after 0.15 s, its last position 3 px from
        // the start, gives a short click. Release after 0.25 s, or a 6 px move, gives none.
        if (!restarted && (Time.time - startTime) <= shortTapTime && Vector2.Distance(lastPos, startPos) < maxTapDisplacementAllowance)
        {

            CommonUtils.SetLog("kuaiSuDanji");
            Gesture.ShortClickE(hitTouch);
        }
        fingerIndex.Remove(index);
    }
}
