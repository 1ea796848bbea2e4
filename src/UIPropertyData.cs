/*
 * Holds the product id, name, seller id, texture and size text that UIProduct passes when it opens
 * the UIProperty popup.
 */
using UnityEngine;

public class UIPropertyData : UIData
{
    public string m_id;
    public Texture m_texture;
    public string m_name;
    public string m_seller_id;
    public string m_size;
    public UIPropertyData(string _id, string _name, string _seller_id, Texture _texture, string _size)
    {
        this.m_id = _id;
        this.m_name = _name;
        this.m_texture = _texture;
        this.m_seller_id = _seller_id;
        this.m_size = _size;
    }
}
