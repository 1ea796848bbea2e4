/*
 * Carries the message text that UIRecharge shows in its label.
 */
using UnityEngine;

public class UIRechargeData : UIData
{
    public string m_str;
    public UIRechargeData(string _str)
    {
        this.m_str = _str;
    }
}
