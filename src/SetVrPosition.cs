/*
 * Moves the given VR rig to the house centre at wall height.
 */
using UnityEngine;

public class SetVrPosition
{
    public SetVrPosition(GameObject VR)
    {
        VR.transform.position = DrawHouseUnit.unique.Center(DHConfig.wallHeight);
    }

    

}
