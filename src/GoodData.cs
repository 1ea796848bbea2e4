/*
 * Plain record for one placed product or building part: transform vectors, size, center,
 * identifier and type string.
 */
using UnityEngine;
public class GoodData
{
    public Vector3 position = new Vector3();
    public Vector3 angle = new Vector3();
    public Vector3 scale = new Vector3();
    public Vector3 size = new Vector3();
    public Vector3 center = new Vector3();
    public string goodID;
    public string goodType;
}
