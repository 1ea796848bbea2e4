/*
 * Carries the starting length, height, depth and wall type that UIWall copies in Init.
 */
using UnityEngine;
using script;

public class UIWallData : UIData {
    public int length;
    public int hegiht;
    public int depht;
    public EnumList.IsWall isWall;

    public UIWallData(int m_length, int m_hegiht, int m_depht, EnumList.IsWall m_isWall)
    {
        length = m_length;
        hegiht = m_hegiht;
        depht = m_depht;
        isWall = m_isWall;
    }
}
