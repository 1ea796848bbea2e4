/*
 * Pool entry for one gizmo part: its tool role and original colour.
 */
using UnityEngine;

namespace GameTool
{
    public class LisbaryData
    {
        public GameToolCtr.ToolType toolType;
        public Color32 InitColor;
    }
}
