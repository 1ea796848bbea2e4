/*
 * Enums for pointer and bound events, drawing modes and editing overlays, plus the shared current
 * drawing mode.
 */
using UnityEngine;

public class MEventType
{
    public enum EventType {
        MOUSE_DOWN, MOUSE_DRAG, MOUSE_UP, NUM_TWO, NUM_FOUR, NUM_SIX
    }

    public enum GLType
    {
        NONE , STROKE , RAY_DIS
    }

    public enum EngineType
    {
        DOOR_WINDOW,JIEGOU,HOLE,NONE
    }

    public static GLType gLType = GLType.NONE;
}
